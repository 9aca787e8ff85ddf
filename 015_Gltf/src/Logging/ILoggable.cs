/*
 * Declares an object that exposes a log message creator.
 */
namespace ElviDex.Public.Logging
{
    public interface ILoggable
    {
        ILogMessageCreator LogMessageCreator { get; }
    }
}
