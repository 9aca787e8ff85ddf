/*
 * Gives Grasshopper a fixed Guid identifying this plug-in assembly.
 */
using System;
using Grasshopper.Kernel;

namespace DalraDor
{
    public class DalraDorInfo : GH_AssemblyInfo
    {
        public override Guid Id => new Guid("8f3c2a61-5d4e-4b7a-9c1f-2e6d0b3a7c45");
    }
}
