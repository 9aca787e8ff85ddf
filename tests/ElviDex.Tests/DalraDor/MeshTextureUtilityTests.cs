/*
 * Gives six mesh and texture components fixed inputs on the shared canvas, solves them in one
 * pass, and checks their outputs. The cases are a 200 by 200 grid split into capped pieces, a mesh
 * built from two polylines with its texture coordinates, a box's texture coordinates moved and
 * read back, a box split by face orientation, and a bitmap's size. Grid and FaceCentres build the
 * grid and give each quad's centre, so the split can be checked to hold every face exactly once.
 */
using System.Drawing;
using ElviDex.Public.Grasshopper.Parameters;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Host;
using Rhino.Geometry;
using Xunit;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// The mesh and texture utilities on the host's canvas (global state: one collection).
    /// </summary>
    [Collection("Rhino host script")]
    public class MeshTextureUtilityTests
    {
        private readonly Canvas canvas = new Canvas();

        private IGH_Component Add(string name) => (IGH_Component)canvas.Add(name);

        private static List<object> Items(IGH_Component component, string output) =>
            Canvas.Output(component, output).VolatileData.AllData(false).Select(g => g?.ScriptVariable()).ToList();

        /// <summary>A flat grid of n x n quads.</summary>
        private static Mesh Grid(int n)
        {
            var mesh = new Mesh();
            // Vertices are added row by row, so column i of row j has index j*(n+1)+i; for n=2 the
            // first quad is 0, 1, 4, 3.
            for (int j = 0; j <= n; j++)
                for (int i = 0; i <= n; i++)
                    mesh.Vertices.Add(new Point3d(i, j, 0));
            for (int j = 0; j < n; j++)
                for (int i = 0; i < n; i++)
                    mesh.Faces.AddFace(j * (n + 1) + i, j * (n + 1) + i + 1, (j + 1) * (n + 1) + i + 1, (j + 1) * (n + 1) + i);
            return mesh;
        }

        /// <summary>
        /// Averages the four corners, so it assumes every face is a quad, as Grid makes them.
        /// </summary>
        private static IEnumerable<Point3d> FaceCentres(Mesh mesh) => mesh.Faces.Select(f =>
            (mesh.Vertices.Point3dAt(f.A) + mesh.Vertices.Point3dAt(f.B) + mesh.Vertices.Point3dAt(f.C) + mesh.Vertices.Point3dAt(f.D)) / 4);

        [Fact]
        public void MeshesAreSplitLoftedAndSortedAndTheirTextureCoordinatesTransformedAndExtracted()
        {
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
            var grid = Grid(200);
            // Sorting by X then Y gives an order that does not depend on how the pieces divide the
            // faces.
            var centres = FaceCentres(grid).OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            var split = Add("Split Mesh");
            canvas.SetInput(split, "Mesh", grid);
            canvas.SetInput(split, "Faces", 16384);

            var loft = Add("F5CABF49-AC03-40F0-9AA2-5071F93E8A19");
            canvas.SetInput(loft, "Polylines", new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(2, 0, 0) }),
                new PolylineCurve(new[] { new Point3d(0, 0, 1), new Point3d(1, 0, 1), new Point3d(2, 0, 1) }));
            canvas.SetInput(loft, "Compute UV", true);

            var transform = Add("TransformUV");
            canvas.SetInput(transform, "Mesh", "mesh:1,1,1");
            canvas.SetInput(transform, "Transform", "move:0.5,0.25,0");
            var uvs = Add("MeshUV");
            canvas.Wire(Canvas.Output(transform, "Mesh"), Canvas.Input(uvs, "Mesh"));

            var orientation = Add("Split by Orientation");
            canvas.SetInput(orientation, "Geometry", "box:1,2,3");
            canvas.SetInput(orientation, "dx", "0 to 1");
            canvas.SetInput(orientation, "dy", "0 to 1");

            var bitmap = Add("BmpProp");
            canvas.SetInput(bitmap, "Bitmap", new GrasshopperBitmapGoo(new Bitmap(32, 16)));
            canvas.Solve();

            // 40,000 faces in pieces of at most 16,384 faces that together hold every face
            var pieces = Items(split, "Mesh").Cast<Mesh>().ToList();
            // 200 x 200 = 40,000 faces give two full pieces of 16,384 and 40,000 - 32,768 = 7,232
            // left over.
            Assert.Equal(new[] { 16384, 16384, 7232 }, pieces.Select(m => m.Faces.Count));
            Assert.Equal(centres, pieces.SelectMany(FaceCentres).OrderBy(p => p.X).ThenBy(p => p.Y));

            var lofted = (Mesh)Items(loft, "Mesh").Single();
            // Two polylines of three points give 2 x 3 = 6 vertices and two quads; each UV equals
            // the vertex's index along its polyline and the polyline's row.
            Assert.Equal((6, 2), (lofted.Vertices.Count, lofted.Faces.Count));
            Assert.Equal(new[] { new Point2f(0, 0), new Point2f(1, 0), new Point2f(2, 0), new Point2f(0, 1), new Point2f(1, 1), new Point2f(2, 1) }, lofted.TextureCoordinates);

            // every face of the box has the coordinates (0,0) to (1,1): moved by (0.5,0.25)
            var moved = Items(uvs, "Mesh UVs").Cast<Point3d>().ToList();
            // 24 points come from a box mesh whose faces each have their own corners; the first
            // and last are the corners (0,0) and (1,1) shifted.
            Assert.Equal(24, moved.Count);
            Assert.Equal(new Point3d(0.5, 0.25, 0), moved.First());
            Assert.Equal(new Point3d(1.5, 1.25, 0), moved.Last());

            // a box's faces, one on each side
            Assert.All(orientation.Params.Output, side => Assert.Equal(side.NickName.Length == 2 ? 1 : 0, side.VolatileDataCount));

            // The bitmap was created 32 wide and 16 high, so the outputs must report those sizes
            // in that order.
            Assert.Equal(new object[] { 32, 16 }, new[] { Items(bitmap, "Width").Single(), Items(bitmap, "Height").Single() });
        }
    }
}
