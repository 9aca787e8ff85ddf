/*
 * Reports machine-wide figures (processor count, available and total physical memory) and figures
 * for the running process (id, memory sizes, processor time) through IComputerInfo and
 * IProcessInfo. Each class creates its source object once in its constructor and reads from it on
 * every property access.
 */
using System;
using ElviDex.Public.Interfaces;

namespace ElviDex.Public.Misc
{
    public class ComputerInfoSingleton : IComputerInfo
    {
        public ComputerInfoSingleton()
        {
            // Created once and reused for every memory read.
            this.MsVbComputerInfo = new Microsoft.VisualBasic.Devices.ComputerInfo();
        }

        private Microsoft.VisualBasic.Devices.ComputerInfo MsVbComputerInfo { get; }

        public int ProcessorCount
        {
            get => Environment.ProcessorCount;
        }

        public ulong AvailPhysMemSize
        {
            get => this.MsVbComputerInfo.AvailablePhysicalMemory;
        }

        public ulong TotalPhysicalMemory
        {
            get => this.MsVbComputerInfo.TotalPhysicalMemory;
        }
    }

    public class ProcessInfoSingleton : IProcessInfo
    {
        public ProcessInfoSingleton()
        {
            // Captured once; the process id never changes, so ProcessId reads it without
            // refreshing.
            this.CurrentProcess = System.Diagnostics.Process.GetCurrentProcess();
        }

        private System.Diagnostics.Process CurrentProcess { get; }

        public int ProcessorCount => Environment.ProcessorCount;

        public int ProcessId
        {
            get => CurrentProcess.Id;
        }

        public long PrivateMemorySize64
        {
            get
            {
                // Process caches its counters after the first read, so without Refresh repeated
                // reads would return the same stale snapshot.
                this.CurrentProcess.Refresh();
                return this.CurrentProcess.PrivateMemorySize64;
            }
        }

        public long VirtualMemorySize64
        {
            get
            {
                this.CurrentProcess.Refresh();
                return this.CurrentProcess.VirtualMemorySize64;
            }
        }

        public long WorkingSet64
        {
            get
            {
                this.CurrentProcess.Refresh();
                return this.CurrentProcess.WorkingSet64;
            }
        }

        public TimeSpan TotalProcessorTime
        {
            get
            {
                // Refreshed like the memory properties so the accumulated CPU time is current.
                this.CurrentProcess.Refresh();
                return this.CurrentProcess.TotalProcessorTime;
            }
        }
    }
}
