using System;
using Grasshopper.Kernel;

namespace CyroNor
{
    public class CyroNorInfo : GH_AssemblyInfo
    {
        public override Guid Id => new Guid("a3c5f1e2-6b1d-4c2e-9a57-2f0d8e4b7c91");
    }

    /// <summary>
    /// Starts what the plug-in keeps running: the listener that signs out when another instance signs out.
    /// </summary>
    public class CyroNorPriority : GH_AssemblyPriority
    {
        public override GH_LoadingInstruction PriorityLoad()
        {
            GlobalEventListeners.Listen(CyroNorContainer.Container);
            return GH_LoadingInstruction.Proceed;
        }
    }
}
