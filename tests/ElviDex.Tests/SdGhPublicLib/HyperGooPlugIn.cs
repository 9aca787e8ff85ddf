using ElviDex.Common.Container;
using GrasshopperHyperGooComponents;
using Host;

namespace ElviDex.Tests.SdGhPublicLib
{
    /// <summary>
    /// GrasshopperHyperGooComponents.gha loaded as the host loads it, and the container it starts (the shared Grasshopper
    /// library's services, as the plug-ins resolve them).
    /// </summary>
    internal static class HyperGooPlugIn
    {
        internal static readonly LoadedPlugIn Loaded = PlugIns.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GrasshopperHyperGooComponents.gha"));

        /// <summary>
        /// Reading Loaded first makes sure the plug-in is loaded before the container is handed
        /// out. If loading failed, the container is null.
        /// </summary>
        internal static IIocContainer Container => Loaded != null ? GrasshopperHyperGooComponentsContainer.Container : null;
    }
}
