using Grasshopper.Kernel;
using System;

namespace ElviDex.Public.Grasshopper.Utilities
{
    /// <summary>
    /// Tells whether parameters can be wired to each other.
    /// </summary>
    public interface IGhParamCompatibilityChecker
    {
        bool HasCompatibleParameter(Type componentType, IGH_Param param, GH_ParamKind kind,
            Func<IGH_Component, IGH_Param, bool> customCompatibilityCheck = null);

        bool AreParamsCompatible(IGH_Param p1, IGH_Param p2);
    }
}
