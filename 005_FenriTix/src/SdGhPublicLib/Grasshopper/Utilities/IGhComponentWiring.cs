using Grasshopper.Kernel;
using System;

namespace ElviDex.Public.Grasshopper.Utilities
{
    /// <summary>
    /// Places a component beside a parameter and wires it as the parameter's source or target.
    /// </summary>
    public interface IGhComponentWiring
    {
        void InstantiateAndConnectComponent(IGH_Param param, Type componentType, bool searchForExisting = false, bool bypassCompatibilityCheck = false, Func<IGH_Component, IGH_Param, IGH_Param> customParamResolver = null);
    }
}
