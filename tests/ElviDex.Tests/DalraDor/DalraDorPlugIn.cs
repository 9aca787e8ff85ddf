using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using ElviDex.Newtonsoft.Json.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using ElviDex.SDK;
using ElviDex.Tests.TalvoNor;
using Host;
using Rhino.Runtime;
using Xunit;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// DalraDor.gha loaded as the host loads it (assembly info, priority loaders, components), with its SDK pointed at a
    /// backend stand-in started first: the plug-in's one SDK reads its settings (sdkconfig.json) once, when it is made.
    /// </summary>
    internal static class DalraDorPlugIn
    {
        /// <summary>
        /// Static fields initialise in textual order, so the backend starts before Load makes the
        /// SDK that reads its settings.
        /// </summary>
        internal static readonly BackendFixture Backend = new BackendFixture();

        internal static readonly LoadedPlugIn Loaded = Load();

        private static LoadedPlugIn Load()
        {
            // the tests run on a user's machine, not on an EC2 cloud worker (which refuses file URIs), wherever CI runs them
            Environment.SetEnvironmentVariable("SD_RUNNING_ON_EC2", "false");
            var loaded = PlugIns.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalraDor.gha"));
            // Made after loading, since its types resolve only then, and after the backend is up,
            // since the SDK reads its settings once.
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
            // The loaders add items on another thread, so the path is polled every 100 ms for up
            // to 30 s. It gives null if still absent.
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                var items = Instances.DocumentEditor.MainMenuStrip.Items;
                ToolStripMenuItem item = null;
                // The path lies under the top-level "ElviDex" menu. Find with false matches item
                // names at one level only.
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

        /// <summary>What an item of an object's context menu (a button) writes to the file typed into its save dialog.</summary>
        internal static byte[] Saved(IGH_DocumentObject obj, string item, string extension)
        {
            var file = Path.Combine(Path.GetTempPath(), "saved-" + Guid.NewGuid().ToString("N") + extension);
            // The save dialog opened by the click takes this queued path, so it is queued first.
            HostScript.Answer(file);
            Canvas.ClickMenuItem(obj, item);
            var bytes = File.ReadAllBytes(file);
            File.Delete(file);
            return bytes;
        }

        /// <summary>The glTF 2.0 JSON of the GLB an object's "Save glTF 2.0" menu item writes.</summary>
        internal static JObject SavedGltf(IGH_DocumentObject obj) => Glb.Json(Saved(obj, "Save glTF 2.0", ".glb"), 2);

        /// <summary>Signs in as the plug-in's user would have in a browser: the SDK keeps the refresh token for the
        /// plug-in's client id, which the plug-in's SDK signs in with. Sign out of the returned SDK to forget it.</summary>
        internal static async Task<ITalvoNor> SignIn()
        {
            // Signs in under the plug-in's own client id, so the stored refresh token is the one
            // the plug-in's SDK uses.
            var sdk = Backend.Container.Resolve<ITalvoNor>(new[] { new KeyValuePair<string, object>("clientId", global::DalraDor.SdForGhIocContainer.TalvoNor.AuthenticationClient.ClientId) });
            await sdk.AuthenticationClient.Authenticate(BackendFixture.User, BackendFixture.Password);
            return sdk;
        }
    }

    /// <summary>Binary glTF as the plug-ins write it (apart from the plug-in, so reading one loads nothing).</summary>
    internal static class Glb
    {
        /// <summary>The JSON of a binary glTF of the version given (1.0 and 2.0 both have it after a 20 byte header).</summary>
        internal static JObject Json(byte[] bytes, int version)
        {
            Assert.Equal("glTF", Encoding.ASCII.GetString(bytes, 0, 4));
            Assert.Equal(version, BitConverter.ToInt32(bytes, 4));
            // Bytes 4 to 7 hold the version and 12 to 15 the JSON's length. The JSON starts at
            // byte 20, so a length of 1000 reads bytes 20 to 1019.
            return JObject.Parse(Encoding.UTF8.GetString(bytes, 20, BitConverter.ToInt32(bytes, 12)));
        }
    }
}
