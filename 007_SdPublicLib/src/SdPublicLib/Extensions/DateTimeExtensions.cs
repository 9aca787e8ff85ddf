using System;
using System.Globalization;

namespace ElviDex.Public.Extensions
{
    /// <summary>
    /// ISO 8601 and Unix time forms of a DateTime, as ITimestamp describes them.
    /// </summary>
    public static class DateTimeExtensions
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private const string NumericISO8601Format = "yyyyMMddHHmmss.ffffff";

        public static bool IsInitialized(this DateTime dateTime)
        {
            return dateTime != default(DateTime);
        }

        /// <summary>
        /// ISO 8601, e.g. 2016-09-28T20:49:19.318415
        /// </summary>
        public static string ToStringISO8601(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-ddTHH:mm:ss.ffffff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ISO 8601 without separators, e.g. 20160928204919.318415
        /// </summary>
        public static string ToStringNumericISO8601(this DateTime dateTime)
        {
            return dateTime.ToString(NumericISO8601Format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the numeric ISO 8601 form, with or without the dot before the fraction of a second.
        /// </summary>
        public static DateTime FromNumericISO8601(this DateTime dateTime, string iso8601str)
        {
            var str = iso8601str.Contains(".") ? iso8601str : iso8601str.Substring(0, 14) + "." + iso8601str.Substring(14);
            return DateTime.ParseExact(str.TrimEnd('.'), new[] { NumericISO8601Format, "yyyyMMddHHmmss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long ToUnixTime(this DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        public static DateTime FromUnixTime(this DateTime dateTime, long milliSecondsSinceEpoch)
        {
            return UnixEpoch.AddMilliseconds(milliSecondsSinceEpoch);
        }
    }
}
