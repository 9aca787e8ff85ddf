/*
 * Writes Grasshopper parameter trees to sdTF through the container's converter and writer, then
 * loads them into a new document and checks what appears. The file-based load gets its path from
 * the host's scripted answers; the second test passes an asset straight to the loader, so nothing
 * is asked for. Param builds a parameter whose volatile data follows the given paths and item
 * order.
 */
using System.Drawing;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.Public.SdDtf.Writer;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Runtime;
using Xunit;

namespace ElviDex.Tests.SdGhPublicLib
{
    /// <summary>
    /// Grasshopper trees to sdTF and back onto the canvas. The loader asks for the file through the host's scripted answers.
    /// </summary>
    [Collection("Rhino host script")]
    public class SdtfIntoGrasshopperTests
    {
        /// <summary>
        /// Each item goes at the end of its branch: the index is the branch's current count, or 0
        /// for a new path. So Points gets {0} items at 0 and 1, and a {1} item at 0.
        /// </summary>
        private static T Param<T>(string nickName, params (GH_Path path, IGH_Goo goo)[] items) where T : IGH_Param, new()
        {
            var param = new T { NickName = nickName };
            foreach (var (path, goo) in items)
                param.AddVolatileData(path, param.VolatileData.PathExists(path) ? param.VolatileData.get_Branch(path).Count : 0, goo);
            return param;
        }

        [Fact]
        public void TreesWrittenToSdtfLoadBackAsFloatingParametersInAGroupNamedAfterTheFile()
        {
            var container = HyperGooPlugIn.Container;
            var converter = container.Resolve<IGhStructureToSdDtfAssetConverter>();
            var points = Param<Param_Point>("Points",
                (new GH_Path(0), new GH_Point(new Point3d(1, 2, 3))), (new GH_Path(0), new GH_Point(new Point3d(4, 5, 6))), (new GH_Path(1), new GH_Point(new Point3d(7, 8, 9))));
            var numbers = Param<Param_Number>("Numbers", (new GH_Path(0, 2), new GH_Number(1.5)), (new GH_Path(0, 2), new GH_Number(-2)));
            var file = Path.Combine(Path.GetTempPath(), "trees-" + Guid.NewGuid() + ".sdtf");
            container.Resolve<ISdDtfWriter>().WriteToFile(converter.CreateAsset(new[] { converter.CreateChunkData(points), converter.CreateChunkData(numbers) }), file);

            var doc = new GH_Document();
            // The loader asks for the file to open and takes this queued answer.
            HostScript.Answer(file);
            // The message is shown only when loading fails.
            Assert.True(container.Resolve<IGhSdtfLoader>().LoadSdtf(doc, new PointF(100, 100), out var message), message);

            var group = doc.Objects.OfType<GH_Group>().Single();
            Assert.Equal(Path.GetFileName(file), group.NickName);
            // Keyed by nickname, so the written names must survive the round trip; a duplicate
            // name would throw.
            var loaded = group.Objects().Cast<IGH_Param>().ToDictionary(p => p.NickName);
            var loadedPoints = Assert.IsType<Param_Point>(loaded["Points"]).PersistentData;
            // Paths come back as written, including {0;2} below, with their items in order, as
            // persistent data.
            Assert.Equal(new[] { new GH_Path(0), new GH_Path(1) }, loadedPoints.Paths);
            Assert.Equal(new[] { new Point3d(1, 2, 3), new Point3d(4, 5, 6), new Point3d(7, 8, 9) }, loadedPoints.AllData(true).Select(g => ((GH_Point)g).Value));
            var loadedNumbers = Assert.IsType<Param_Number>(loaded["Numbers"]).PersistentData;
            Assert.Equal(new GH_Path(0, 2), loadedNumbers.Paths.Single());
            Assert.Equal(new[] { 1.5, -2 }, loadedNumbers.AllData(true).Select(g => ((GH_Number)g).Value));
        }

        [Fact]
        public void AChunkOfMixedItemsHasNoTypeHintAndTheLoaderSaysSo()
        {
            var container = HyperGooPlugIn.Container;
            var converter = container.Resolve<IGhStructureToSdDtfAssetConverter>();
            // A point and a number in one generic parameter share no type, so the chunk gets no
            // type hint.
            var mixed = Param<Param_GenericObject>("Mixed", (new GH_Path(0), new GH_Point(new Point3d(1, 2, 3))), (new GH_Path(0), new GH_Number(4)));
            var asset = converter.CreateAsset(new[] { converter.CreateChunkData(mixed, "mixed") });

            var doc = new GH_Document();
            Assert.False(container.Resolve<IGhSdtfLoader>().LoadSdtf(asset, doc, PointF.Empty, "mixed.sdtf", out var message));
            Assert.Equal("The sdTF does not contain a typehint for chunk id \"mixed\", name \"Mixed\".", message.Trim());
            // A failed load adds nothing to the document.
            Assert.Empty(doc.Objects);
        }
    }
}
