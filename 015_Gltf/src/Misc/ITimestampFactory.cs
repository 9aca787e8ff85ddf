/*
 * Declares creating a timestamp with no argument, from a DateTime, or at the current UTC time.
 */
using System;

namespace ElviDex.Public.Misc
{
    public interface ITimestampFactory
    {
        ITimestamp Create();
        ITimestamp Create(DateTime datetime);
        ITimestamp CreateUtcNow();
    }
}
