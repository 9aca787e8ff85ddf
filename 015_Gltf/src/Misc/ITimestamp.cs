using System;

namespace ElviDex.Public.Misc
{
    public interface ITimestamp
    {
        DateTime DateTime { get; set; }
        bool IsInitialized { get;  }

        // ISO 8601 without timezone and without dashes - yyyyMMddHHmmss.fffff
        // eg. 20160928204919.318415
        string ToStringNumericISO8601();

        // ISO 8601 without timezone and without dashes - yyyyMMddHHmmss.fffff represented as a string
        // eg. 20160101131106730708
        long ToLongNumericISO8601();

        // ISO 8601 - yyyy-MM-ddTHH:mm:ss.fffff
        // eg. 2016-09-28T20:49:19.318415
        string ToStringISO8601();

        long ToUnixTime();
        ITimestamp FromUnixTime(long msSinceEpoch);
        ITimestamp FromNumericISO8601(string iso8601str);
    }
}
