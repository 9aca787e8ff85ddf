using ElviDex.Tests.TalvoNor;
using Host;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// DalraDor.gha loaded as the host loads it (assembly info, priority loaders, components). The plug-in's SDK reads its
    /// settings (sdkconfig.json beside TalvoNor.dll) when the plug-in loads: a backend stand-in is started first.
    /// </summary>
    internal static class DalraDorPlugIn
    {
        internal static readonly BackendFixture Backend = new BackendFixture();

        internal static readonly LoadedPlugIn Loaded = PlugIns.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalraDor.gha"));
    }
}
