namespace ElviDex.Public.Misc
{
    /// <summary>
    /// Holds information about the computer.
    /// </summary>
    public interface IComputerInfo
    {
        /// <summary>
        /// Gets the number of processor cores.
        /// </summary>
        int ProcessorCount { get; }

        /// <summary>
        /// Gets the amount of available memory on the physical memory in bytes.
        /// </summary>
        ulong AvailPhysMemSize { get; }

        /// <summary>
        /// Gets the total physical memory in bytes.
        /// </summary>
        ulong TotalPhysicalMemory { get; }
    }
}
