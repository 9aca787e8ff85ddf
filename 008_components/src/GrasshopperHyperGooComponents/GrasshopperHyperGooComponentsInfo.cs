/*
 * Identifies the plug-in assembly to Grasshopper by a fixed Guid.
 */
using System;
using Grasshopper.Kernel;

namespace GrasshopperHyperGooComponents
{
    public class GrasshopperHyperGooComponentsInfo : GH_AssemblyInfo
    {
        public override Guid Id => new Guid("40c72c1b-0ce6-4958-84dc-095c7dbe2e3b");
    }
}
