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

        internal static readonly LoadedPlugIn Loaded = Load();

        private static LoadedPlugIn Load()
        {
            // the tests run on a user's machine, not on an EC2 cloud worker (which refuses file URIs), wherever CI runs them
            Environment.SetEnvironmentVariable("SD_RUNNING_ON_EC2", "false");
            return PlugIns.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalraDor.gha"));
        }
    }
}
