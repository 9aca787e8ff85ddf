/*
 * Reports the CPU time used so far by the current process, read from a Process handle taken once
 * in the constructor.
 */
using System;
using System.Diagnostics;

namespace ElviDex.Public.Misc
{
    public class ProcessInfoPublicSingleton : IProcessInfoPublic
    {
        private Process CurrentProcess { get; }

        public ProcessInfoPublicSingleton()
        {
            CurrentProcess = System.Diagnostics.Process.GetCurrentProcess();
        }

        public TimeSpan TotalProcessorTime
        {
            get
            {
                // Refresh discards cached process data so that each read is current.
                CurrentProcess.Refresh();
                return CurrentProcess.TotalProcessorTime;
            }
        }
    }
}
