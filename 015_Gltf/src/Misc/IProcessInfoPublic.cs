/*
 * Declares read access to the total processor time of the process.
 */
using System;

namespace ElviDex.Public.Misc
{
    public interface IProcessInfoPublic
    {
        TimeSpan TotalProcessorTime { get; }
    }
}
