/*
 * Declares sending one log message either synchronously or as a task, each returning a bool.
 */
using ElviDex.Public.Misc;
using System.Threading.Tasks;

namespace ElviDex.Public.Logging
{
    public interface ILogMessageReporter
    {
        bool Report(ILogMessage logMessage);
        Task<bool> ReportAsync(ILogMessage logMessage);
    }
}
