/*
 * Wraps a DateTime and converts it to and from ISO 8601 text, numeric ISO 8601 and Unix
 * milliseconds through DateTime extension methods. Implicit conversions let a DateTime and a
 * Timestamp stand in for each other. The From methods replace the stored value and return this, so
 * they can be chained after construction.
 */
using System;
using ElviDex.Public.Extensions;

namespace ElviDex.Public.Misc
{
    internal class Timestamp : ITimestamp
    {
        public Timestamp()
        {

        }

        public Timestamp(DateTime datetime)
        {
            DateTime = datetime;
        }

        static public implicit operator Timestamp(DateTime datetime)
        {
            return new Timestamp(datetime);
        } // implicit

        static public implicit operator DateTime(Timestamp timestamp)
        {
            return timestamp.DateTime;
        } // implicit

        public DateTime DateTime { get; set; }

        public bool IsInitialized
        {
            get
            {
                return DateTime.IsInitialized();
            }
        }

        public ITimestamp FromNumericISO8601(string iso8601str)
        {
            DateTime = DateTime.FromNumericISO8601(iso8601str);
            return this;
        }

        public ITimestamp FromUnixTime(Int64 milliSecondsSinceEpoch)
        {
            DateTime = DateTime.FromUnixTime(milliSecondsSinceEpoch);
            return this;
        }

        public string ToStringISO8601()
        {
            return DateTime.ToStringISO8601();
        }
        public string ToStringNumericISO8601()
        {
            return DateTime.ToStringNumericISO8601();
        }
        public Int64 ToLongNumericISO8601()
        {
            // Dots are removed from the numeric ISO 8601 text before it is parsed as Int64. Text
            // that is still not a whole number makes Convert.ToInt64 throw a FormatException.
            return Convert.ToInt64(DateTime.ToStringNumericISO8601().Replace(".", ""));
        }
        public Int64 ToUnixTime()
        {
            return DateTime.ToUnixTime();
        }
    }
}
