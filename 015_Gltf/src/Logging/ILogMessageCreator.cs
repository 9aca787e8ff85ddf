/*
 * Declares creating a log message from a creator name with an optional parent, text and level, or
 * from a JSON object written indented or not. The level defaults to Info.
 */
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Logging
{
    public interface ILogMessageCreator
    {
        ILogMessage Create(string creator, ILogMessage parent = null, string message = null, LogMessageLevel level = LogMessageLevel.Info);
        ILogMessage Create(string creator, dynamic jsonObj, bool indented, LogMessageLevel level = LogMessageLevel.Info);
    }
}
