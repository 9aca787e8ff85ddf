using System;

namespace ElviDex.Public.Misc
{
    /// <summary>
    /// Holds information about the current process
    /// </summary>
    public interface IProcessInfo
    {
        /// <summary>
        /// Gets the unique identifier for the associated process.
        /// </summary>
        int ProcessId { get; }

        /// <summary>
        /// Gets the amount of memory, in bytes, allocated for the associated process that cannot be shared with other processes.
        /// </summary>
        long PrivateMemorySize64 { get; }

        /// <summary>
        /// Gets the amount of the virtual memory, in bytes, allocated for the associated process.
        /// </summary>
        long VirtualMemorySize64 { get; }

        /// <summary>
        /// Gets the amount of physical memory, in bytes, allocated for the associated process.
        /// </summary>
        long WorkingSet64 { get; }

        /// <summary>
        /// Gets total processor time for the associated process
        /// </summary>
        TimeSpan TotalProcessorTime { get; }
    }
}
