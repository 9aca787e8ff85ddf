using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Grasshopper;
using ElviDex.SDK;
using ElviDex.Tests.TalvoNor;
using Host;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// DalraDor.gha loaded as the host loads it (assembly info, priority loaders, components), with its SDK pointed at a
    /// backend stand-in started first: the plug-in's one SDK reads its settings (sdkconfig.json) once, when it is made.
    /// </summary>
    internal static class DalraDorPlugIn
    {
        internal static readonly BackendFixture Backend = new BackendFixture();

        internal static readonly LoadedPlugIn Loaded = Load();

        private static LoadedPlugIn Load()
        {
            // the tests run on a user's machine, not on an EC2 cloud worker (which refuses file URIs), wherever CI runs them
            Environment.SetEnvironmentVariable("SD_RUNNING_ON_EC2", "false");
            var loaded = PlugIns.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalraDor.gha"));
            MakeSdk();
            return loaded;
        }

        /// <summary>The plug-in's SDK, made now (its menu makes it too, on the UI thread). Apart, as it names the plug-in's
        /// types, which resolve once the plug-in is loaded (so the tests name them in method bodies only, not in the fields of
        /// closures or async state, which the runner's discovery would load before).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void MakeSdk() => _ = global::DalraDor.SdForGhIocContainer.TalvoNor;

        /// <summary>An item of the ElviDex menu of Grasshopper's editor, by its path (the plug-in's loaders add them on
        /// another thread).</summary>
        internal static ToolStripMenuItem MenuItem(params string[] path)
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                var items = Instances.DocumentEditor.MainMenuStrip.Items;
                ToolStripMenuItem item = null;
                foreach (var name in new[] { "ElviDex" }.Concat(path))
                {
                    item = items.Find(name, false).OfType<ToolStripMenuItem>().FirstOrDefault();
                    if (item == null)
                        break;
                    items = item.DropDownItems;
                }
                if (item != null || DateTime.UtcNow > deadline)
                    return item;
                Thread.Sleep(100);
            }
        }

        /// <summary>Signs in as the plug-in's user would have in a browser: the SDK keeps the refresh token for the
        /// plug-in's client id, which the plug-in's SDK signs in with. Sign out of the returned SDK to forget it.</summary>
        internal static async Task<ITalvoNor> SignIn()
        {
            var sdk = Backend.Container.Resolve<ITalvoNor>(new[] { new KeyValuePair<string, object>("clientId", global::DalraDor.SdForGhIocContainer.TalvoNor.AuthenticationClient.ClientId) });
            await sdk.AuthenticationClient.Authenticate(BackendFixture.User, BackendFixture.Password);
            return sdk;
        }
    }
}
