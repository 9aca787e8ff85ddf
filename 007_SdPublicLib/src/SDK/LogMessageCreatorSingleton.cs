/*
 * Creates log entries. When a parent is given, the call goes to the parent's level method, so the
 * entry becomes a child with no reporters. Without a parent, it creates a root LogMessage with the
 * container's reporters, and those reporters run when the root is disposed. The second overload
 * serializes an object to JSON, uses it as the message text and asks for short reporting.
 */
using System;
using ElviDex.Public.Misc;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.Public.Logging
{
    public class LogMessageCreatorSingleton : ILogMessageCreator
    {
        public LogMessageCreatorSingleton(IProcessInfoPublic processInfo, ILogMessageReporterContainer reporterContainer)
        {
            ProcessInfo = processInfo;
            ReporterContainer = reporterContainer;
        }

        #region Fields

        private IProcessInfoPublic ProcessInfo { get; set; }

        private ILogMessageReporterContainer ReporterContainer { get; set; }

        #endregion

        #region Methods

        public ILogMessage Create(string creator, ILogMessage? parent = null, string? message = null, LogMessageLevel level = LogMessageLevel.Info)
        {
            string msg = message == null ? "" : message;

            if( parent != null )
            {
                // Any level other than Debug, Warning or Error is created as Info under the
                // parent.
                if ( level == LogMessageLevel.Debug  )
                {
                    return parent.Debug( msg, creator: creator );
                }

                if (level == LogMessageLevel.Warning)
                {
                    return parent.Warning( msg, creator: creator );
                }

                if (level == LogMessageLevel.Error)
                {
                    return parent.Error( msg, creator: creator );
                }
                return parent.Info( msg, creator: creator );
            }
            // A null container gives a root with no reporters, so Report on it returns 0.
            return new LogMessage( ProcessInfo, level, msg
                            , creator: creator, parent: null, exception: null, reporters: ReporterContainer == null ? null : ReporterContainer.Reporters );
        }

        public ILogMessage Create(string creator, Object jsonObj, bool intended, LogMessageLevel level = LogMessageLevel.Info)
        {
            // When intended is true the JSON is indented, otherwise it is written on one line.
            // Serialization errors propagate to the caller.
            string message = JsonConvert.SerializeObject(jsonObj
                            , intended == true ? Formatting.Indented : Formatting.None
                            , new JsonSerializerSettings() );

            ILogMessage log = Create( creator, message: message, level: level );

            // if the input is json, this is probably very large and hard to read. Always use
            // the shortest form possible
            log.PreferShortReporting = true;
            return log;
        }
        #endregion
    }
}
