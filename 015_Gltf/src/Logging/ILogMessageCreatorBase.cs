/*
 * Declares one shortcut per level from Debug to Error, each taking a message and an optional
 * exception and returning the new log message. CallerMemberName supplies the calling member's name
 * when creator is omitted.
 */
using System;
using System.Runtime.CompilerServices;

namespace ElviDex.Public.Logging
{
    public interface ILogMessageCreatorBase
    {
        ILogMessage Debug(string message, Exception exception = null, [CallerMemberName] string creator = null);
        ILogMessage Info(string message, Exception exception = null, [CallerMemberName] string creator = null);
        ILogMessage Warning(string message, Exception exception = null, [CallerMemberName] string creator = null);
        ILogMessage Error(string message, Exception exception = null, [CallerMemberName] string creator = null);
    }
}
