/*
 * A log entry that forms a tree and times itself. Construction links the entry to its parent and
 * records the start wall-clock and process CPU time. Dispose fixes the end times and then passes
 * the entry to each reporter. Other members query the tree (durations by creator or message text,
 * highest level, depth, root, structural comparison) and render it as JSON or tab-indented text.
 * Children made through Error, Debug, Info or Warning are constructed without reporters, so for
 * them Report returns 0.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Misc;
using ElviDex.Public.Extensions;

namespace ElviDex.Public.Logging
{
    internal class LogMessage : ILogMessage
    {
        /// <summary>
        /// Null message and creator become "", so later Length and comparison calls need no null
        /// checks. processInfo must be non-null, because its CPU time is read at once. The entry is
        /// registered with its parent before timing starts.
        /// </summary>
        public LogMessage( IProcessInfoPublic processInfo, LogMessageLevel level, string message, string creator, ILogMessage parent = null,
            Exception exception = null, IEnumerable<ILogMessageReporter> reporters = null )
        {
            Level = level;
            Target = LogMessageTarget.Default;
            PreferShortReporting = false;
            ReportLocally = false;

            Message = (message != null) ? message : "";
            Creator = (creator != null) ? creator : "";
            Reporters = reporters;
            Parent = parent;
            Exception = exception;
            ProcessInfo = processInfo;
            Children = new List<ILogMessage>();

            if (parent != null) { parent.AddChild( this ); }

            TimestampBegin = DateTime.UtcNow;
            CputimeBegin = ProcessInfo.TotalProcessorTime;
        }

        public bool PreferShortReporting { get; set; }

        /// <summary>
        /// This is a local message if
        /// a) it is set explicitly
        /// b) one of its children is set as local
        /// </summary>
        public bool ReportLocally
        {
            get
            {
                // The getter recurses through each child's ReportLocally. Any flagged descendant
                // at any depth therefore makes the whole chain above it local, and clearing this
                // flag does not clear a child's flag.
                if (_ReportLocally) return true;
                foreach (ILogMessage childMsg in Children)
                {
                    if (childMsg.ReportLocally) return true;
                }
                return false;
            }
            set { _ReportLocally = value; }
        }
        private bool _ReportLocally;

        private IEnumerable<ILogMessageReporter> Reporters { get; set; }

        private IProcessInfoPublic ProcessInfo { get; set; }

        public DateTime TimestampBegin { get; private set; }

        /// <summary>
        /// Holds its default value until SetTimestampEnd runs. Until then TimestampEnd reads the
        /// current time, so Duration of an open message keeps growing.
        /// </summary>
        private DateTime _timestampEnd { get; set; }

        /// <summary>
        /// Calculate the TimestampEnd if the SetTimestampEnd method has not
        /// been called ever and we still do not have a valid value.
        /// </summary>
        public DateTime TimestampEnd { get { return _timestampEnd.IsInitialized() ? _timestampEnd : DateTime.UtcNow; } private set { _timestampEnd = value; } }

        public TimeSpan CputimeBegin { get; private set; }

        /// <summary>
        /// A default TimeSpan means "not set yet". Until SetTimestampEnd stores a value, CputimeEnd
        /// falls back to the current process CPU time.
        /// </summary>
        private TimeSpan _cputimeEnd { get; set; }

        /// <summary>
        /// Calculate the value less precise if the SetTimestampEnd method has not
        /// been called ever and we still do not have a valid value.
        /// </summary>
        public TimeSpan CputimeEnd { get { return _cputimeEnd != default(TimeSpan) ? _cputimeEnd : ProcessInfo.TotalProcessorTime; } private set { _cputimeEnd = value; } }

        #region Log Message
        public LogMessageLevel Level { get; private set; }

        public LogMessageTarget Target { get; set; }

        public string Message { get; private set; }

        public string Creator { get; private set; }

        public Exception Exception { get; private set; }

        public ILogMessage Parent { get; private set; }

        public List<ILogMessage> Children { get; private set; }

        public void AddChild(ILogMessage logMessage) { Children.Add(logMessage); }

        public void AddChildren(IEnumerable<ILogMessage> logMessages)
        {
            Children.AddRange( logMessages );
        }

        /// <summary>
        /// Joins the new text with a newline unless the message is empty or one side already
        /// supplies the break. For example, "a" plus "b" gives "a\nb", and "a\n" plus "b" also
        /// gives "a\nb".
        /// </summary>
        public void AddToMessage(string msg)
        {
            // avoid extra linebreak at the beginning
            if (Message.Length == 0)
            {
                Message += msg;
                return;
            }

            if (Message.EndsWith( Environment.NewLine ) || msg.StartsWith( Environment.NewLine ))
            {
                Message += msg;
                return;
            }

            StringBuilder sb = new StringBuilder( Message );
            Message = sb.Append( Environment.NewLine ).Append( msg ).ToString();
        }

        public void AddToMessage(string msg, LogMessageLevel level)
        {
            AddToMessage( msg );

            // The level can only be raised by the enum's numeric order, never lowered.
            if (level > Level) { Level = level; }
        }

        /// <summary>
        /// Counts the parent links up to the root, so a root has depth 0 and its direct child has
        /// depth 1.
        /// </summary>
        public int Depth()
        {
            ILogMessage lm = this;
            int depth = 0;
            while (lm.Parent != null)
            {
                depth += 1;
                lm = lm.Parent;
            }
            return depth;
        }

        public double Duration() { return TimestampEnd.Subtract( TimestampBegin ).TotalMilliseconds; }

        /// <summary>
        /// Duration of the first message, searched depth first, whose creator (or message)
        /// matches the given text. Returns -1 if there is none.
        /// </summary>
        public double Duration(string creator, bool searchForMessageInsteadCreator)
        {
            // Checks this node first, then searches the children in order, depth first. The first
            // non-negative result wins, so a matching node with 0 ms still counts as found.
            if ((searchForMessageInsteadCreator && Message == creator) ||
                (searchForMessageInsteadCreator == false && Creator == creator))
            {
                return Duration();
            }

            if (Children.Count > 0)
            {
                foreach (ILogMessage childMsg in Children)
                {
                    double duration = childMsg.Duration( creator, searchForMessageInsteadCreator );
                    if (duration >= 0) { return duration; }
                }
            }

            return -1;
        }

        /// <summary>
        /// Sum the duration for all messages for a given creator
        /// </summary>
        public double DurationComplete(string creator, bool searchForMessage)
        {
            // A matching node returns its own duration without searching below it, so nested
            // matches are not counted twice. For example, A (creator X, 10 ms) containing B (X, 4
            // ms), plus a sibling C (X, 5 ms), sums to 15. A non-matching leaf adds 0.
            if ((searchForMessage && Message == creator) ||
                (searchForMessage == false && Creator == creator))
            {
                return Duration();
            }

            if (Children.Count > 0)
            {
                double dur = 0;

                foreach (ILogMessage childMsg in Children)
                {
                    dur += childMsg.DurationComplete( creator, searchForMessage );
                }

                return dur;
            }

            return 0;
        }

        public double DurationCPU() { return CputimeEnd.Subtract( CputimeBegin ).TotalMilliseconds; }

        /// <summary>
        /// CPU duration of the first message, searched depth first, whose creator (or message)
        /// matches the given text. Returns -1 if there is none.
        /// </summary>
        public double DurationCPU(string creator, bool searchForMessageInsteadCreator)
        {
            if ((searchForMessageInsteadCreator && Message == creator) ||
                (searchForMessageInsteadCreator == false && Creator == creator))
            {
                return DurationCPU();
            }

            if (Children.Count > 0)
            {
                foreach (ILogMessage childMsg in Children)
                {
                    double duration = childMsg.DurationCPU( creator, searchForMessageInsteadCreator );
                    if (duration >= 0) { return duration; }
                }
            }

            return -1;
        }

        /// <summary>
        /// Check if the messages are different, recursively. This should allow for
        /// some consolidation of similar messages.
        /// Parent information is ignored completely.
        /// </summary>
        /// <param name="nChar">Only check the first nChar characters. If negative, check all. If 0, ignore message.</param>
        /// <returns>Possible types of changes: Level, text and quantity of children</returns>
        public bool IsDifferentFrom(ILogMessage lm, int nChar = 0)
        {
            // Cheap checks come first. nChar 0 skips the text entirely, a negative nChar compares
            // it in full, and a positive nChar compares prefixes. For example, with nChar 3,
            // "abcdef" and "abcxyz" count as equal. The child counts already match at this point,
            // so the two enumerators advance in step.
            if (Children.Count != lm.Children.Count) { return true; }
            if (Level != lm.Level) { return true; }

            if (nChar < 0 && Message != lm.Message) { return true; }
            if (nChar > 0 && Message.Substring( 0, Math.Min( nChar, Message.Length ) ) != lm.Message.Substring( 0, Math.Min( nChar, lm.Message.Length ) )) { return true; }

            using (List<ILogMessage>.Enumerator mine = Children.GetEnumerator())
            using (List<ILogMessage>.Enumerator theirs = lm.Children.GetEnumerator())
            {
                while (mine.MoveNext() && theirs.MoveNext())
                {
                    if (mine.Current.IsDifferentFrom( theirs.Current, nChar ))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get the maximum log level of a message and all its children
        /// </summary>
        public LogMessageLevel MaxLevel()
        {
            // Stops searching as soon as an Error is found, anywhere in the subtree.
            if (Level == LogMessageLevel.Error) { return Level; }

            LogMessageLevel ret = Level;

            foreach (ILogMessage childMsg in Children)
            {
                LogMessageLevel lvl = childMsg.MaxLevel();
                if (lvl > ret)
                    ret = lvl;
                if (ret == LogMessageLevel.Error)
                    return ret;
            }

            return ret;
        }

        public ILogMessage Root()
        {
            ILogMessage lm = this;
            while (lm.Parent != null)
            {
                lm = lm.Parent;
            }

            return lm;
        }

        /// <summary>
        /// Fixes the end timestamp and CPU time once. Called on dispose, or manually
        /// if we need to report in a hasty way.
        /// </summary>
        public void SetTimestampEnd()
        {
            // Only the first call takes effect. A manual call before Dispose keeps that earlier
            // end time, and Dispose does not move it.
            if (!_timestampEnd.IsInitialized())
            {
                TimestampEnd = DateTime.UtcNow;
                CputimeEnd = ProcessInfo.TotalProcessorTime;
            }
        }
        #endregion

        #region IJsonSerializable
        /// <summary>
        /// Create a json version of this message and its children.
        /// </summary>
        public JObject ToJObject()
        {
            // Durations are computed at call time, so an entry that has not ended reports its time
            // up to now. A null exception is omitted by NullValueHandling.Ignore, and children are
            // serialized recursively.
            var jsn = new
            {
                timestampBegin = TimestampBegin.ToStringISO8601()
                ,
                duration = this.Duration()
                ,
                durationCpu = this.DurationCPU()

                ,
                // value of this object, from the interface
                level = Level.ToString()
                ,
                message = Message
                ,
                creator = Creator
                ,
                exception = (this.Exception != null) ? this.Exception.ToString() : null

                ,
                // add the children
                children = this.Children.Select( m => m.ToJObject() )
            };
            return JObject.FromObject( jsn, new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore } );
        }
        #endregion

        #region Tostring
        public override string ToString() { return ToString( "" ); }

        /// <summary>
        /// Writes the header line, the message, the exception and each child with one more tab,
        /// then a trailer line. Nesting depth therefore shows as leading tabs.
        /// </summary>
        public string ToString(string prefix)
        {
            StringBuilder sb = new StringBuilder();
            ToStringAllButLastLine( ref prefix, ref sb );
            ToStringLastLine( ref prefix, ref sb );
            return sb.ToString();
        }

        /// <summary>
        /// Writes the same header and trailer as ToString, but without the children. The start time
        /// uses the round-trip "o" format.
        /// </summary>
        public string ToStringShort(string prefix = "")
        {
            StringBuilder sb = new StringBuilder();

            sb.Append( prefix )
                .Append( TimestampBegin.ToString( "o" ) )
                .Append( " " )
                .Append( Enum.GetName( typeof( LogMessageLevel ), Level ) );

            if (Creator.Length > 0) { sb.Append( " " ).Append( Creator ); }

            sb.Append( Environment.NewLine );

            if (Message.Length > 0)
            {
                sb.Append( prefix ).Append( Message ).Append( Environment.NewLine );
            }
            if (Exception != null)
            {
                sb.Append( prefix ).Append( Exception.ToString() ).Append( Environment.NewLine );
            }

            ToStringLastLine( ref prefix, ref sb );

            return sb.ToString();
        }

        private void ToStringAllButLastLine(ref string prefix, ref StringBuilder msg)
        {
            msg.Append( prefix )
                .Append( TimestampBegin.ToStringISO8601() )
                .Append( " " )
                .Append( Enum.GetName( typeof( LogMessageLevel ), Level ) );

            if (Creator.Length > 0) { msg.Append( " " ).Append( Creator ); }

            msg.Append( Environment.NewLine );

            if (Message.Length > 0)
            {
                msg.Append( prefix ).Append( Message ).Append( Environment.NewLine );
            }
            if (Exception != null)
            {
                msg.Append( prefix ).Append( Exception.ToString() ).Append( Environment.NewLine );
            }

            // Children are rendered through this class's ToString(prefix).
            foreach (LogMessage childMsg in Children)
            {
                string childStr = childMsg.ToString( prefix + "\t" );
                msg.Append( childStr );
            }
        }

        private void ToStringLastLine(ref string prefix, ref StringBuilder msg)
        {
            // add the ending part (either directly top level or after the children)
            msg.Append( prefix )
                .Append( TimestampEnd.ToStringISO8601() )
                .Append( " " )
                .Append( Enum.GetName( typeof( LogMessageLevel ), Level ) );

            if (Creator.Length > 0) { msg.Append( " " ).Append( Creator ); }

            // Wall and CPU durations are printed as whole milliseconds; for example, 12.6 ms
            // prints as 13.
            msg.Append( " " ).Append( Math.Round( Duration() ) );
            msg.Append( " " ).Append( Math.Round( DurationCPU() ) )
                .Append( System.Environment.NewLine );
        }
        #endregion

        #region ILogMessageCreator
        /// <summary>
        /// The new entry shares ProcessInfo, becomes a child of this one through the constructor's
        /// AddChild call, and gets no reporters.
        /// </summary>
        public ILogMessage Error(string message, Exception exception = null, string creator = null)
        {
            return new LogMessage( ProcessInfo, LogMessageLevel.Error, message, creator, this, exception );
        }

        public ILogMessage Debug(string message, Exception exception = null, string creator = null)
        {
            return new LogMessage( ProcessInfo, LogMessageLevel.Debug, message, creator, this, exception );
        }

        public ILogMessage Info(string message, Exception exception = null, string creator = null)
        {
            return new LogMessage( ProcessInfo, LogMessageLevel.Info, message, creator, this, exception );
        }

        public ILogMessage Warning(string message, Exception exception = null, string creator = null)
        {
            return new LogMessage( ProcessInfo, LogMessageLevel.Warning, message, creator, this, exception );
        }

        /// <summary>
        /// Returns how many reporters accepted the entry. With no reporters it returns 0.
        /// </summary>
        public int Report()
        {
            int numR = 0;

            if (Reporters == null || Reporters.Count() == 0) { return numR; }

            foreach (ILogMessageReporter reporter in Reporters)
            {
                bool ok = reporter.Report( this );
                if (ok) { numR += 1; }
            }

            return numR;
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            // The end time is fixed before reporting, so reporters see the final durations.
            SetTimestampEnd();
            Report();
        }
        #endregion

        /// <summary>
        /// Returns true when the highest level in the tree is at least minLevel by enum value. One
        /// deep child at a high enough level is enough.
        /// </summary>
        public bool ShouldBeReported(LogMessageLevel minLevel)
        {
            int reportingLevel = (int)minLevel;

            LogMessageLevel maxLevel = MaxLevel();
            int dMaxLevel = (int)maxLevel;

            bool shouldBeReported = (dMaxLevel >= reportingLevel);
            return shouldBeReported;
        }
    }
}
