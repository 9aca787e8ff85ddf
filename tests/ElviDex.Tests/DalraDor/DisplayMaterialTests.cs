using System.Drawing;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Grasshopper.Goos;
using Grasshopper.Kernel;
using Host;
using Xunit;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// The display and material components on the host's canvas (global state: one collection).
    /// </summary>
    [Collection("Rhino host script")]
    public class DisplayMaterialTests
    {
        private readonly Canvas canvas = new Canvas();

        private IGH_Component Add(string name) => (IGH_Component)canvas.Add(name);

        /// <summary>
        /// AllData(false) skips nulls, and Single requires exactly one item. The null check covers
        /// an item with no value.
        /// </summary>
        private static object Item(IGH_Component component, string output) =>
            Canvas.Output(component, output).VolatileData.AllData(false).Single()?.ScriptVariable();

        [Fact]
        public void TwoMeshesAndTwoGltf2MaterialsAreDisplayedAndSavedAndExplodedAndAPresetIsBuilt()
        {
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
            using (var server = new TextureServer(Color.FromArgb(200, 30, 30)))
            {
                // a path of this run's own: a downloaded texture stays in the temporary folder under a name made of its URL,
                // which a port used again would share with an earlier run's
                var path = Guid.NewGuid().ToString("N") + "/red.png";
                var material = Add("glTF2Material");
                canvas.SetInput(material, "Name", "red");
                canvas.SetInput(material, "BaseColorFactor", "200,30,30");
                canvas.SetInput(material, "RoughnessFactor", 0.4);
                canvas.SetInput(material, "BaseColorTexture", server.Url(path));
                var blueMaterial = Add("glTF2Material");
                canvas.SetInput(blueMaterial, "Name", "blue");
                canvas.SetInput(blueMaterial, "BaseColorFactor", "30,30,200");
                // The display component is added by its component id rather than by a name.
                var display = Add("2CA4E724-A44F-4345-B9A1-9AAA1EE5E2C6");
                display.NickName = "Boxes";
                // a material per box: the boxes grafted, a branch each, as the materials' list items are matched to branches
                canvas.SetInput(display, "Geometry", "mesh:1,1,1", "mesh:2,0,0,3,2,5");
                Canvas.Input(display, "Geometry").DataMapping = GH_DataMapping.Graft;
                canvas.Wire(Canvas.Output(material, "Material"), Canvas.Input(display, "Material"));
                canvas.Wire(Canvas.Output(blueMaterial, "Material"), Canvas.Input(display, "Material"));
                var explode = Add("ExglTFMaterial");
                canvas.Wire(Canvas.Output(material, "Material"), Canvas.Input(explode, "Material"));
                var preset = Add("PresetMaterial");
                canvas.SetInput(preset, "Color", "0,0,255");
                // The material index comes out as the preset material's Type, 300 here.
                canvas.SetInput(preset, "MaterialIndex", 300);
                var notMaterial = Add("ExglTFMaterial");
                // A number wired into Material must give the component's error, not a material.
                canvas.SetInput(notMaterial, "Material", 42);
                canvas.Solve();
                // The preview makes the display material, which downloads the texture checked
                // below.
                canvas.Preview();

                // the glTF: both boxes (24 vertices each), each with its material, the red one's texture by its URL
                // (what the platform shows under the component's nickname), written by the display's "Save glTF 2.0"
                var gltf = DalraDorPlugIn.SavedGltf(display);
                var primitives = gltf["meshes"].SelectMany(m => m["primitives"]).ToList();
                // Each box mesh has 24 vertices, 6 faces of 4 each.
                Assert.Equal(new[] { 24, 24 }, primitives.Select(p => (int)gltf["accessors"][(int)p["attributes"]["POSITION"]]["count"]));
                Assert.Equal(new[] { "red", "blue" }, primitives.Select(p => (string)gltf["materials"][(int)p["material"]]["name"]));
                var red = (JObject)gltf["materials"].Single(m => (string)m["name"] == "red");
                Assert.Equal(0.4, (double)red["pbrMetallicRoughness"]["roughnessFactor"], 6);
                // sRGB to linear: 200/255 = 0.784 gives ((0.784 + 0.055) / 1.055)^2.4 ≈ 0.578,
                // compared to 3 places.
                Assert.Equal(Math.Pow((200 / 255.0 + 0.055) / 1.055, 2.4), (double)red["pbrMetallicRoughness"]["baseColorFactor"][0], 3); // linear
                var texture = gltf["textures"][(int)red["pbrMetallicRoughness"]["baseColorTexture"]["index"]];
                Assert.Equal(server.Url(path), (string)gltf["images"][(int)texture["source"]]["uri"]);
                // the preview downloaded the texture for Rhino's display material
                var request = Assert.Single(server.Requests);
                // Exactly one request: the texture was fetched once, at the path of this run.
                Assert.Equal($"GET /{path} HTTP/1.1", request.request);
                Assert.StartsWith("ElviDex/", request.userAgent);
                // a glTF 2.0 material needs no remark on extensions of ElviDex's own
                Assert.Empty(new[] { GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark }.SelectMany(((GH_Component)display).RuntimeMessages));

                Assert.Equal(("red", 0.4, server.Url(path)), ((string)Item(explode, "Name"), (double)Item(explode, "RoughnessFactor"), (string)Item(explode, "BaseColorTexture")));
                // Compared by ToArgb, as Color equality also compares names, and a named color
                // never equals one made from components.
                Assert.Equal(Color.FromArgb(200, 30, 30).ToArgb(), ((Color)Item(explode, "BaseColorFactor")).ToArgb());
                var presetMaterial = ((MaterialGoo)Canvas.Output(preset, "Material").VolatileData.AllData(false).Single()).Value;
                // The color given as "0,0,255" must be the ARGB of Color.Blue.
                Assert.Equal((300, Color.Blue.ToArgb()), (presetMaterial.Type, presetMaterial.Color.ToArgb()));
                Assert.Equal(new[] { "Input is not a glTF 2.0 material" }, ((GH_Component)notMaterial).RuntimeMessages(GH_RuntimeMessageLevel.Error));
            }
        }
    }
}
