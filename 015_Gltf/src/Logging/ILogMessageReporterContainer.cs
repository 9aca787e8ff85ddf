/*
 * Declares a disposable holder of a sequence of log message reporters.
 */
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Logging
{
    public interface ILogMessageReporterContainer : IDisposable
    {
        IEnumerable<ILogMessageReporter> Reporters { get; }
    }
}
