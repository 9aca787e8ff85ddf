/*
 * Serves files from a local HTTP server and from a temporary folder, and checks what the import
 * components put on their outputs after one solve. xUnit makes a new instance for each test, so
 * each test gets its own server and folder, both removed in Dispose. The first test reads bitmaps
 * over HTTP and from a file URI, UTF-8 text, DXF and OBJ geometry, and a raw stream. The second
 * covers a refused content type, a size limit, and a generic binary type replaced by the type its
 * file name implies.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Parameters;
using Host;
using Rhino.Geometry;
using Xunit;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// The file inputs (Import Bitmap, Text, Geometry, Stream) reading from a local web server and from files. The canvas is global: one collection.
    /// </summary>
    [Collection("Rhino host script")]
    public class FileInputTests : IDisposable
    {
        private readonly Canvas canvas;
        /// <summary>
        /// Add registers content under a name and content type and returns the URI the import
        /// reads.
        /// </summary>
        private readonly LocalHttpServer server = new LocalHttpServer();
        /// <summary>
        /// A unique folder name keeps parallel or earlier runs from sharing files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dalrador-inputs-" + Guid.NewGuid().ToString("N"));

        public FileInputTests()
        {
            // Touching Loaded loads the plug-in before the canvas is made.
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
            canvas = new Canvas();
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            server.Dispose();
            // Recursive delete also removes the PNG written into the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A blank bitmap: only its width and height are asserted.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            using var bitmap = new Bitmap(width, height);
            using var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            return stream.ToArray();
        }

        private GH_Component Import(string component, string uri)
        {
            var import = (GH_Component)canvas.Add(component);
            canvas.SetInput(import, "URI", "text:" + uri);
            return import;
        }

        private static object[] Items(IGH_Component component, string output) =>
            Canvas.Output(component, output).VolatileData.AllData(false).Select(g => g?.ScriptVariable()).ToArray();

        /// <summary>
        /// Wraps entity group-code/value lines in a lone ENTITIES section ending in EOF, with no
        /// header or tables.
        /// </summary>
        private static string Dxf(params string[] entities) =>
            "0\nSECTION\n2\nENTITIES\n" + string.Concat(entities) + "0\nENDSEC\n0\nEOF\n";

        [Fact]
        public void FileInputsReadBitmapTextGeometryAndStream()
        {
            var bitmapFile = Path.Combine(folder, "small.png");
            // A 2 by 5 PNG, read back through a file URI so that the local path is covered too.
            File.WriteAllBytes(bitmapFile, Png(2, 5));
            var bitmapHttp = Import("Import Bitmap", server.Add("red.png", "image/png", Png(3, 4)));
            var bitmapLocal = Import("Import Bitmap", new Uri(bitmapFile).AbsoluteUri);
            // Non-ASCII text with a charset, so correct UTF-8 decoding shows in the result.
            var text = Import("Import Text", server.Add("notes.txt", "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("Grüße, 温度\n")));
            // A line on Walls from (0,0,0) to (10,0,0), an open three-vertex polyline on Plan, and
            // a circle centred at (2,3) with radius 1.5.
            var dxf = Dxf(
                "0\nLINE\n8\nWalls\n10\n0\n20\n0\n30\n0\n11\n10\n21\n0\n31\n0\n",
                "0\nLWPOLYLINE\n8\nPlan\n90\n3\n70\n0\n10\n0\n20\n0\n10\n5\n20\n0\n10\n5\n20\n5\n",
                "0\nCIRCLE\n8\n0\n10\n2\n20\n3\n30\n0\n40\n1.5\n");
            // Import Geometry with netDxf and the OBJ loader (the current one reads through a headless Rhino document)
            var geometryDxf = Import("3D54FFF7-53E9-41DE-9C9B-98BF1FA4497E", server.Add("plan.dxf", "image/vnd.dxf", Encoding.ASCII.GetBytes(dxf)));
            // Two OBJ groups: a triangle with 3 vertices, then a quad with 4, expected as two
            // meshes named after their groups.
            var geometryObj = Import("3D54FFF7-53E9-41DE-9C9B-98BF1FA4497E", server.Add("two.obj", "model/obj",
                Encoding.ASCII.GetBytes("g first\nv 0 0 0\nv 1 0 0\nv 1 1 0\nf 1 2 3\ng second\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\nf 4 5 6 7\n")));
            // Arbitrary bytes: Import Stream must pass them through unchanged, not unpack them.
            var payload = new byte[] { 1, 2, 3, 4, 5 };
            var stream = Import("Import Stream", server.Add("data.zip", "application/zip", payload));
            canvas.Solve();

            // The sizes come out as doubles, and the file name is the URI's last segment.
            Assert.Equal(new object[] { 3.0, 4.0, "red.png" }, new[] { "Width", "Height", "Filename" }.Select(o => Items(bitmapHttp, o).Single()));
            Assert.Equal(new Size(3, 4), Assert.IsType<Bitmap>(Items(bitmapHttp, "Bitmap").Single()).Size);
            Assert.Equal(new object[] { 2.0, 5.0, "small.png" }, new[] { "Width", "Height", "Filename" }.Select(o => Items(bitmapLocal, o).Single()));
            Assert.Equal(new object[] { "Grüße, 温度\n", "notes.txt" }, new[] { "Text", "Filename" }.Select(o => Items(text, o).Single()));

            // The curves come out in the DXF's entity order: line, polyline, then circle.
            var curves = Items(geometryDxf, "Object").Cast<Curve>().ToArray();
            var line = Assert.IsType<LineCurve>(curves[0]);
            Assert.Equal((new Point3d(0, 0, 0), new Point3d(10, 0, 0)), (line.PointAtStart, line.PointAtEnd));
            Assert.True(Assert.IsType<PolylineCurve>(curves[1]).TryGetPolyline(out var polyline));
            Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(5, 0, 0), new Point3d(5, 5, 0) }, polyline.ToArray());
            // Centre (2,3) and radius 1.5 give a box from (0.5,1.5) to (3.5,4.5), rounded to six
            // places against floating-point error.
            var circle = curves[2].GetBoundingBox(true);
            Assert.Equal((0.5, 1.5, 3.5, 4.5), (Math.Round(circle.Min.X, 6), Math.Round(circle.Min.Y, 6), Math.Round(circle.Max.X, 6), Math.Round(circle.Max.Y, 6)));

            // These are cast to IHyperGoo to reach the attributes, where each mesh's group name is
            // stored under "Name".
            var meshes = Canvas.Output(geometryObj, "Object").VolatileData.AllData(false).Cast<IHyperGoo>().ToArray();
            Assert.Equal(new[] { ("first", 3), ("second", 4) }, meshes.Select(m =>
                (m.Attributes.Value.UserDictionary["Name"].ToString(), ((Mesh)m.ScriptVariable()).Vertices.Count)));

            Assert.Equal(payload, Assert.IsType<MemoryStream>(Items(stream, "Stream").Single()).ToArray());
            // The content type comes from the server's header, and the ending from the file name.
            Assert.Equal(new object[] { "application/zip", "zip", "data.zip" }, new[] { "ContentType", "FileEnding", "Filename" }.Select(o => Items(stream, o).Single()));
            foreach (var c in new[] { bitmapHttp, bitmapLocal, text, geometryDxf, geometryObj, stream })
                Assert.Empty(c.RuntimeMessages(GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void FileInputsRefuseOtherContentTypesAndFilesOverTheSizeLimit()
        {
            var json = Import("Import Bitmap", server.Add("data.json", "application/json", Encoding.UTF8.GetBytes("{}")));
            // One byte over the limit of 99 set on the next line, before the solve; the component
            // refuses it from the Content-Length header.
            var big = Import("Import Text", server.Add("big.txt", "text/plain", new byte[100]));
            ((global::DalraDor.ElviDexFileInputComponentBase)big).MaximumFileSize = 99;
            // a generic binary type is taken from the file name when that is one of the accepted types
            var binary = Import("Import Bitmap", server.Add("photo.png", "application/octet-stream", Png(1, 1)));
            canvas.Solve();

            Assert.StartsWith("File format application/json denied, accepted formats: image/bmp,image/gif,image/jpeg,",
                Assert.Single(json.RuntimeMessages(GH_RuntimeMessageLevel.Error)));
            Assert.Equal("Content-Length exceeds maximum file size.", Assert.Single(big.RuntimeMessages(GH_RuntimeMessageLevel.Error)));
            // The PNG served as application/octet-stream still decodes, because its .png name
            // supplies the type, giving a 1 by 1 bitmap.
            Assert.Equal(1.0, Items(binary, "Width").Single());
            Assert.Contains("replaced by image/png", Assert.Single(binary.RuntimeMessages(GH_RuntimeMessageLevel.Warning)));
        }
    }
}
