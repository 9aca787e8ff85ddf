using System.Windows.Forms;
using Grasshopper;
using Host;
using Xunit;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so no two tests drive the single Rhino
    /// host, its editor and the plug-in together.
    /// </summary>
    [Collection("Rhino host script")]
    public class PlugInLoadTests
    {
        /// <summary>The items the priority loaders put into the ElviDex menu of the editor (they are added on another thread).</summary>
        private static List<string> ElviDexMenuItems()
        {
            // The menu is filled on another thread, so this polls every 100 ms for up to 30
            // seconds.
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                var menu = Instances.DocumentEditor.MainMenuStrip.Items.Find("ElviDex", false).OfType<ToolStripMenuItem>().FirstOrDefault();
                var items = menu?.DropDownItems.Cast<ToolStripItem>().Select(i => i is ToolStripSeparator ? "-" : i.Text).ToList();
                // && binds before ||: this returns once a "Version" item is present, or at the
                // deadline with whatever is there (null with no ElviDex menu), so the test fails
                // instead of hanging.
                if (items != null && items.Any(i => i.StartsWith("Version")) || DateTime.UtcNow > deadline)
                    return items;
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void LoadingThePlugInBuildsTheElviDexMenu()
        {
            // Load messages would make every later assertion here moot, so they are checked first.
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
            var items = ElviDexMenuItems();
            // Log In, or Log Out once the plug-in's SDK is signed in (by the tests that sign in on the backend stand-in)
            var logInOut = global::DalraDor.SdForGhIocContainer.TalvoNor.AuthenticationClient.IsAuthenticated ? "Log Out" : "Log In";
            // Separators appear as "-" (see ElviDexMenuItems), so their places are part of the
            // expected order.
            Assert.Equal(new[] { "Upload", logInOut, "Account Details", "-", "Load sdTF", "Document", "Parameter values", "Clear texture cache", "-", "Go to Platform", "Support", "-", "Version 1.0.0.0" }, items);
            var menu = (ToolStripMenuItem)Instances.DocumentEditor.MainMenuStrip.Items["ElviDex"];
            string[] Sub(string name) => ((ToolStripMenuItem)menu.DropDownItems[name]).DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
            Assert.Equal(new[] { "Set default glTF version", "Remove payload" }, Sub("Document"));
            Assert.Equal(new[] { "Load from JSON", "Load from State" }, Sub("Parameter values"));
            Assert.Equal(new[] { "Help Center", "Video Tutorials", "Forum" }, Sub("Support"));

            // the document payload's loader (SdDocumentPayloadMgmt) follows the documents: an ElviDex Output placed on a new
            // document is in the editor registry at once
            var canvas = new Canvas();
            var output = canvas.Add("ElviDex Output");
            // Single: the new document must have exactly one registered output, the one just
            // placed.
            Assert.Same(output, global::DalraDor.SdForGhIocContainer.SdEditorComponentRegistry.GetOutputComponents(canvas.Document.DocumentID).Single());
        }
    }
}
