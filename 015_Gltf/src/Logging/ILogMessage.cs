/*
 * Declares a log message that is also a creator of further messages, serializable to JSON and
 * disposable. Each message keeps wall-clock and CPU times at its begin and end, a level, a
 * reporting target, its text, creator and exception. Parent and Children link messages into a
 * tree, which Root, Depth, MaxLevel and the duration queries filtered by creator or message walk.
 */
using ElviDex.Public.Misc;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Logging
{
    /// <summary>
    /// Through ILogMessageCreatorBase, a message has Debug, Info, Warning and Error methods that
    /// each return a new ILogMessage.
    /// </summary>
    public interface ILogMessage : ILogMessageCreatorBase, IJsonSerializable, IDisposable
    {
        //
        // Timestamps
        //
        DateTime TimestampBegin { get; }
        /// <summary>
        /// End times are kept apart from begin times, so wall-clock and CPU durations each come
        /// from their own pair of stamps.
        /// </summary>
        DateTime TimestampEnd { get; }
        TimeSpan CputimeBegin { get; }
        TimeSpan CputimeEnd { get; }

        //
        // Level
        //
        LogMessageLevel Level { get; }

        //
        // Reporting related properties 
        //
        LogMessageTarget Target { get; set; }
        bool PreferShortReporting { get; set; }
        bool ReportLocally { get; set; }

        //
        // Core Properties
        //
        string Message { get; }
        string Creator { get; }
        Exception Exception { get; }

        //
        // Children
        //
        List<ILogMessage> Children { get; }
        /// <summary>
        /// Parent and Children together form the tree that Root and Depth work on.
        /// </summary>
        ILogMessage Parent { get; }
        void AddChild(ILogMessage logMessage);
        void AddChildren(IEnumerable<ILogMessage> logMessages);

        //
        // Misc
        //
        void SetTimestampEnd();
        void AddToMessage(string msg);
        void AddToMessage(string msg, LogMessageLevel level);

        /// <summary>
        /// MaxLevel returns a LogMessageLevel, the same type ShouldBeReported takes as minLevel.
        /// </summary>
        LogMessageLevel MaxLevel();
        bool ShouldBeReported(LogMessageLevel minLevel);
        string ToString(string prefix);
        string ToStringShort(string prefix = "");

        ILogMessage Root();
        int Depth();
        double Duration();
        /// <summary>
        /// The bool chooses whether the string is matched against messages or against creators.
        /// </summary>
        double Duration(string creator, bool searchForMessageInsteadCreator);
        double DurationComplete(string creator, bool searchForMessage);
        double DurationCPU();
        double DurationCPU(string creator, bool searchForMessageInsteadCreator);
        bool IsDifferentFrom(ILogMessage logMessage, int nChar = 0);

        int Report();
    }
}
