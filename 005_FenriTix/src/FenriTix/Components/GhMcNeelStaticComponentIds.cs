using Grasshopper.Kernel;
using ElviDex.Common.Parser;

namespace ElviDex.Public.Grasshopper.Components
{
    /// <summary>
    /// Static class to support the handling for components provided by Robert McNeel and Associates.
    /// </summary>
    public static class GhMcNeelStaticComponentIds
    {
        public static bool IsRhinoCodeScriptComponent(IGH_DocumentObject obj)
        {
            return GhComponentIds.IsRhinoCodeScriptComponent(obj.ComponentGuid);
        }

        public static bool IsLegacyScriptComponent(IGH_DocumentObject obj)
        {
            return GhComponentIds.IsLegacyScriptComponent(obj.ComponentGuid);
        }

        public static bool IsScriptComponent(IGH_DocumentObject obj)
        {
            return IsRhinoCodeScriptComponent(obj) || IsLegacyScriptComponent(obj);
        }
    }
}
