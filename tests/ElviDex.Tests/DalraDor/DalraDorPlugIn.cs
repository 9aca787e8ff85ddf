using Host;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// DalraDor.gha loaded as the host loads it (assembly info, priority loaders, components).
    /// </summary>
    internal static class DalraDorPlugIn
    {
        internal static readonly LoadedPlugIn Loaded = PlugIns.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalraDor.gha"));
    }
}
