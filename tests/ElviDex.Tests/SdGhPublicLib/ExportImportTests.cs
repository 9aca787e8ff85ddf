/*
 * Exports meshes through the host and reads them back. The helper takes default exporter options
 * and sets the format. The first test bakes a box mesh, exports it as OBJ and parses the text,
 * then parses hand-written OBJ text with vertex groups, and finally exports a mesh wrapped with
 * name, layer and colour attributes as 3dm and imports it into a headless document to check that
 * the attributes survive. The second test checks that an unsupported format yields no assets and
 * an error message.
 */
using System.Drawing;
using ElviDex.Common.Attributes;
using ElviDex.Public.Export;
using ElviDex.Public.Grasshopper.Export;
using ElviDex.Public.Grasshopper.Import;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Rhino.Export;
using ElviDex.Public.Rhino.Import;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using Rhino.Runtime;
using Xunit;

namespace ElviDex.Tests.SdGhPublicLib
{
    /// <summary>
    /// Export runs Rhino's "-_Export" through RhinoApp.RunScript, which the host answers; the active document and the
    /// script handler are the host's global state.
    /// </summary>
    [Collection("Rhino host script")]
    public class ExportImportTests
    {
        /// <summary>
        /// Asserts that the format is accepted here, so a refusal in the second test must come from
        /// the exporter itself.
        /// </summary>
        private static IRhObjectExporterOptions Options(ExportFormat format)
        {
            var options = HyperGooPlugIn.Container.Resolve<IRhObjectExporterOptionsTypedFactory>().CreateDefaultOptions();
            Assert.True(options.SetExportFormat(format));
            return options;
        }

        [Fact]
        public void MeshesExportedThroughTheHostReadBackAndImportWithTheirAttributes()
        {
            var container = HyperGooPlugIn.Container;
            // Routes the RunScript commands that export issues to the host's command runner; it
            // must be set before any export runs.
            HostScript.CommandHandler = Host.RhinoCommands.Run;
            var doc = RhinoDoc.Create(null);
            // A new document is made active, since the export works against the host's active
            // document.
            RhinoDoc.ActiveDoc = doc;
            var exporter = container.Resolve<IGhGeometryExporter>();
            // A 1 by 2 by 3 box with one face per side.
            var box = Mesh.CreateFromBox(new Box(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 2, 3))), 1, 1, 1);

            // OBJ: baked, exported by the host, read back as an asset; the baked objects are gone again
            var obj = exporter.BakeAndExportGeometry(new IGH_Goo[] { new GH_Mesh(box) }, doc, null, Options(ExportFormat.FormatObj), out var message).Single();
            Assert.Null(message);
            Assert.Equal("obj", obj.PreferredFileEnding);
            // Export removes the objects it baked, leaving the document empty.
            Assert.Empty(doc.Objects);
            Assert.True(container.Resolve<IObjLoader>().LoadMultiple(new StreamReader(obj.Stream).ReadToEnd(), out var meshes, out _));
            Assert.Equal(box.GetBoundingBox(true), meshes.Single().GetBoundingBox(true));
            // vertices listed first, then groups of faces only: each group's mesh takes the vertices its faces use
            Assert.True(container.Resolve<IObjLoader>().LoadMultiple("v 0 0 0\nv 1 0 0\nv 0 1 0\nv 5 5 5\nv 6 5 5\nv 5 6 5\ng a\nf 1 2 3\ng b\nf 4 5 6", out meshes, out var names));
            Assert.Equal(new[] { "a", "b" }, names);
            Assert.All(meshes, m => Assert.True(m.IsValid));
            // Group b uses vertices 4 to 6, that is (5,5,5), (6,5,5) and (5,6,5), which gives a
            // box from (5,5,5) to (6,6,5).
            Assert.Equal(new BoundingBox(new Point3d(5, 5, 5), new Point3d(6, 6, 5)), meshes[1].GetBoundingBox(true));

            // 3dm of a mesh with attributes, imported into a headless document
            var keys = container.Resolve<IReservedAttributeKeys>();
            // Attaches the name, layer and colour under the reserved keys, so they are baked as
            // object attributes.
            Assert.True(container.Resolve<IHyperGooUtils>().TryCreateHyperGoo(new GH_Mesh(box), new Dictionary<string, IGH_Goo>
            {
                { keys.Name, new GH_String("wall") }, { keys.Layer, new GH_String("Walls") }, { keys.Color, new GH_Colour(Color.Blue) },
            }, out var wall));
            var model = exporter.BakeAndExportGeometry(new IGH_Goo[] { wall }, doc, null, Options(ExportFormat.Format3dm), out message).Single();
            Assert.Null(message);

            var tree = container.Resolve<IRhinoHeadlessDocumentLoader>().LoadUsingRhino(model.Stream, "3dm", out var error, out var materials);
            Assert.Equal("", error);
            // Flattens every branch of the imported tree; exactly one object is expected.
            var imported = tree.Paths.SelectMany(tree.Branch).Single();
            Assert.IsType<HyperMesh>(imported);
            var attributes = imported.Attributes.Value.UserDictionary;
            Assert.Equal("wall", attributes[keys.Name].ToString());
            Assert.Equal("Walls", attributes[keys.Layer].ToString());
            Assert.Equal(Color.Blue.ToArgb(), ((GH_Colour)attributes[keys.Color]).Value.ToArgb());
            // The colour comes back both as an attribute and as the diffuse colour of the single
            // material.
            Assert.Equal(Color.Blue.ToArgb(), materials.Single().Value.Diffuse.ToArgb());
        }

        [Fact]
        public void AFormatTheExporterDoesNotHandleIsRefused()
        {
            var exporter = HyperGooPlugIn.Container.Resolve<IGhGeometryExporter>();
            var assets = exporter.BakeAndExportGeometry(new IGH_Goo[] { new GH_Mesh(new Mesh()) }, RhinoDoc.Create(null), null, Options(ExportFormat.FormatPdf), out var message);
            // On refusal no asset list is returned, only the message.
            Assert.Null(assets);
            Assert.Equal("The selected export format is not supported.", message);
        }
    }
}
