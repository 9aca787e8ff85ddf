/*
 * Feeds two meshes, an unsupported text dot and one material into the display utilities' glTF 2.0
 * asset creation. It then checks the report, the bounding box and the GLB's JSON: the text dot is
 * left out and named in the report, while both meshes are exported.
 */
using System.Drawing;
using ElviDex.Public.Grasshopper.Display;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Material;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Tests.DalraDor;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

namespace ElviDex.Tests.SdGhPublicLib
{
    public class GltfDisplayAssetTests
    {
        [Fact]
        public void TwoMeshesWithAMaterialBecomeGlb2WithTheirBoundingBox()
        {
            var container = HyperGooPlugIn.Container;
            var geometry = new Param_Geometry();
            geometry.AddVolatileData(new GH_Path(0), 0, new GH_Mesh(Mesh.CreateFromBox(new Box(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 1, 1))), 1, 1, 1)));
            geometry.AddVolatileData(new GH_Path(0), 1, new GH_Mesh(Mesh.CreateFromBox(new Box(new BoundingBox(new Point3d(2, 0, 0), new Point3d(3, 2, 5))), 1, 1, 1)));
            // Text dots cannot be added, so this one appears only in the report.
            geometry.AddVolatileData(new GH_Path(0), 2, new GH_TextDot(new TextDot("label", Point3d.Origin)));
            var red = container.Resolve<IGhMaterialFactory>().CreateFromGrasshopperParameterKvps(
                new Dictionary<string, IGH_Goo> { { "Name", new GH_String("red") }, { "Color", new GH_Colour(Color.Red) } });
            var material = new MaterialParam();
            material.AddVolatileData(new GH_Path(0), 0, new MaterialGoo(red));

            var asset = container.Resolve<ISdGhDisplayComponentUtils>().CreateGltfV2Asset(geometry, material, out var report);

            Assert.Equal("Could not add object of type Rhino.Geometry.TextDot\n", report);
            Assert.Equal("glb", asset.PreferredFileEnding);
            // The boxes span x from 0 to 1 and 2 to 3, y up to 2 and z up to 5, so their union
            // runs from 0, 0, 0 to 3, 2, 5.
            Assert.Equal(new double[] { 0, 0, 0 }, asset.BoundingBox.Min);
            Assert.Equal(new double[] { 3, 2, 5 }, asset.BoundingBox.Max);
            var glb = new MemoryStream();
            asset.Stream.Seek(0, SeekOrigin.Begin);
            asset.Stream.CopyTo(glb);
            var bytes = glb.ToArray();
            // A GLB header holds the total file length at byte 8, after the magic number and the
            // version.
            Assert.Equal((uint)bytes.Length, BitConverter.ToUInt32(bytes, 8));
            var json = Glb.Json(bytes, 2);
            Assert.Equal("red", (string)json["materials"].Single()["name"]);
            var primitives = json["meshes"].SelectMany(m => m["primitives"]).ToList();
            Assert.Equal(2, primitives.Count);
            // The single material is written once, and both primitives point to it at index 0.
            Assert.All(primitives, p => Assert.Equal(0, (int)p["material"]));
            Assert.Equal(new[] { 24, 24 }, primitives.Select(p => (int)json["accessors"][(int)p["attributes"]["POSITION"]]["count"]));
        }
    }
}
