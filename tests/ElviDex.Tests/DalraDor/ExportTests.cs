/*
 * Builds one canvas of export components, solves it once, and then checks the bytes each component
 * produced. Two-branch mesh data goes into a Create stream with STL and OBJ options, and comes out
 * as one stream per options object. A polyline goes into a 3dm stream, and two texts go into a
 * text stream. The STL and OBJ streams are then packed by Zip streams. Email Export filters its
 * recipients, and Download Export's "Export locally" writes an OBJ file to the path answered to
 * its save dialog.
 */
using System.IO.Compression;
using System.Text.RegularExpressions;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Model;
using Host;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Runtime;
using Xunit;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// Export options into Create stream and Zip streams, Email Export and Download Export's "Export locally", wired on the
    /// host's canvas; the meshes are exported through Rhino's -_Export, which the host answers. The canvas is global: one collection.
    /// </summary>
    [Collection("Rhino host script")]
    public class ExportTests
    {
        private readonly Canvas canvas;

        public ExportTests()
        {
            // Reading Loaded runs DalraDorPlugIn's static initialisers, so the plug-in is loaded
            // and its SDK made before the canvas exists.
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
            canvas = new Canvas();
        }

        /// <summary>
        /// Two boxes built with one division per side, so each has six quad faces and 24 vertices.
        /// </summary>
        private static readonly Mesh[] Meshes = { Mesh.CreateFromBox(new Box(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 1, 1))), 1, 1, 1), Mesh.CreateFromBox(new Box(new BoundingBox(new Point3d(2, 0, 0), new Point3d(3, 1, 2))), 1, 1, 1) };

        /// <summary>
        /// AllData(false) keeps null items and flattens every branch in order; the null-conditional
        /// keeps a null item null instead of throwing.
        /// </summary>
        private static object[] Items(IGH_Component component, string output) =>
            Canvas.Output(component, output).VolatileData.AllData(false).Select(g => g?.ScriptVariable()).ToArray();

        /// <summary>
        /// Multiline makes ^ match at each line start, so this counts the lines that begin with the
        /// pattern.
        /// </summary>
        private static int Count(string text, string pattern) => Regex.Matches(text, pattern, RegexOptions.Multiline).Count;

        [Fact]
        public void OptionsStreamsZipEmailAndLocalExport()
        {
            var stl = (IGH_Component)canvas.Add("Stl Export Options");
            // ASCII output makes the STL readable as text, so its "solid" header and facet lines
            // can be counted below.
            canvas.SetInput(stl, "File Format", "text:ASCII");
            var obj = (IGH_Component)canvas.Add("Obj Export Options");
            // Create stream: one branch of data per options object
            var data = new GH_Structure<IGH_Goo>();
            // The same two meshes go under paths {0} and {1}. The options are wired STL first and
            // OBJ second, so stream 0 is read as STL and stream 1 as OBJ below.
            foreach (var path in new[] { new GH_Path(0), new GH_Path(1) })
                data.AppendRange(Meshes.Select(m => (IGH_Goo)new GH_Mesh(m)), path);
            var meshes = canvas.Add(new Param_GenericObject());
            meshes.SetPersistentData(data);
            var create = (IGH_Component)canvas.Add("Create stream");
            canvas.Wire(meshes, Canvas.Input(create, "Data"));
            canvas.Wire(Canvas.Output(stl, "Export Options"), Canvas.Input(create, "Options"));
            canvas.Wire(Canvas.Output(obj, "Export Options"), Canvas.Input(create, "Options"));
            // a polyline curve into a 3dm stream (the stand-in's File3dm serialisation)
            var create3dm = (IGH_Component)canvas.Add("Create stream");
            canvas.SetInput(create3dm, "Data", new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0) }));
            canvas.Wire(Canvas.Output((IGH_Component)canvas.Add("3dm Export Options"), "Export Options"), Canvas.Input(create3dm, "Options"));
            // texts into a text stream, each ending with the line break chosen
            var text = (IGH_Component)canvas.Add("Text Export Options");
            canvas.SetInput(text, "End of Line", "text:CR");
            var createText = (IGH_Component)canvas.Add("Create stream");
            canvas.SetInput(createText, "Data", "text:a", "text:b");
            canvas.Wire(Canvas.Output(text, "Export Options"), Canvas.Input(createText, "Options"));
            var zip = (IGH_Component)canvas.Add("Zip streams");
            canvas.Wire(Canvas.Output(create, "Stream"), Canvas.Input(zip, "Streams"));
            // The file names pair with the incoming streams by position, so the entries come out
            // in this order.
            canvas.SetInput(zip, "Filenames", "text:meshes.stl", "text:meshes.obj");
            var email = (GH_Component)canvas.Add("Email Export");
            canvas.SetInput(email, "Data", Meshes[0]);
            // The last recipient is not an address; the component drops it and leaves a remark,
            // checked below.
            canvas.SetInput(email, "To", "text:a@example.com", "text:b.c@example.org", "text:not-an-address");
            var download = (IGH_Component)canvas.Add("Download Export");
            // Download Export gets both branches but only the OBJ options, so its file must hold
            // the vertices of both branches.
            canvas.Wire(meshes, Canvas.Input(download, "Data"));
            canvas.Wire(Canvas.Output(obj, "Export Options"), Canvas.Input(download, "Options"));
            canvas.SetInput(download, "Name", "text:meshes");
            canvas.Solve();

            // ToArray copies the whole buffer whatever the stream's position.
            var streams = Items(create, "Stream").Cast<MemoryStream>().Select(s => s.ToArray()).ToArray();
            var stlText = System.Text.Encoding.ASCII.GetString(streams[0]);
            var objText = System.Text.Encoding.ASCII.GetString(streams[1]);
            // Each box has 6 quads, which make 12 triangles, so 24 triangles and 48 vertices in
            // all.
            int triangles = Meshes.Sum(m => m.Faces.Count * 2), vertices = Meshes.Sum(m => m.Vertices.Count);
            Assert.Equal(("solid", triangles), (stlText.Substring(0, 5), Count(stlText, @"^\s*facet normal")));
            // The space after v skips vn and vt lines, so only vertex positions count.
            Assert.Equal(vertices, Count(objText, @"^v "));
            var curve = File3dm.FromByteArray(((MemoryStream)Items(create3dm, "Stream").Single()).ToArray()).Objects.Single().Geometry;
            Assert.Equal(3, Assert.IsType<PolylineCurve>(curve).PointCount);
            // The chosen CR follows every text, the last one included.
            Assert.Equal("a\rb\r", System.Text.Encoding.ASCII.GetString(((MemoryStream)Items(createText, "Stream").Single()).ToArray()));

            using (var archive = new ZipArchive((MemoryStream)Items(zip, "Stream").Single()))
            {
                Assert.Equal(new[] { "meshes.stl", "meshes.obj" }, archive.Entries.Select(e => e.FullName));
                using var entry = new MemoryStream();
                archive.Entries[1].Open().CopyTo(entry);
                // The zipped OBJ entry holds exactly the bytes of the OBJ stream.
                Assert.Equal(streams[1], entry.ToArray());
            }

            Assert.Equal(new[] { "a@example.com", "b.c@example.org" }, ((ISdEmailExport)email).To);
            Assert.Contains("Some invalid \"To\" email addresses were skipped.", email.RuntimeMessages(GH_RuntimeMessageLevel.Remark));

            var file = Path.Combine(Path.GetTempPath(), "dalrador-export-" + Guid.NewGuid().ToString("N") + ".obj");
            try
            {
                // The answer is queued before the click, because the click opens the save dialog
                // that consumes it.
                HostScript.Answer(file);
                Canvas.ClickMenuItem(download, "Export locally");
                // all the data given: both branches
                Assert.Equal(2 * vertices, Count(File.ReadAllText(file), @"^v "));
            }
            finally { File.Delete(file); }
        }
    }
}
