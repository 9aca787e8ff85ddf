/*
 * Writes Rhino geometry as sdTF data items into a single chunk in a temporary file, reads the file
 * back, and compares type hints and values. Primitives go in as extended primitive items. The
 * cylinder is compared through derived values, and the mesh is stored in a buffer view of content
 * type model/vnd.3dm. Every service comes from one IoC container built from the named assemblies.
 */
using ElviDex.Common.Container;
using ElviDex.Public.Rhino.SdDtf.Factory;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using Rhino.Geometry;
using Xunit;

namespace ElviDex.Tests.IxvoNia
{
    public class RhinoSdtfTests
    {
        /// <summary>
        /// The container as the Stargate plug-in starts it (names with no assembly here are skipped), from the test's
        /// folder (xunit runs a shadow copy of the test assembly).
        /// </summary>
        internal static readonly IIocContainer Container = Initializer.InitializeContainer(
            typeof(RhinoSdtfTests).Assembly,
            new List<string>
            {
                "SdCommonInterfaces", "SdCommonLib", "SdOsInterfaces", "SdPublicInterfaces", "SdPublicLib", "SdTfInterfaces", "SdTfLib",
                "SdRhCommon3dmLib", "SdRhTfInterfaces", "SdRhTfLib", "SdRhCommonInterfaces", "IxvoNia", "SdTfSdPublicInterfaces", "SdTfSdPublicLib",
                "TalvoNor", "TalvoNor.SdTf",
            },
            AppDomain.CurrentDomain.BaseDirectory);

        [Fact]
        public void RhinoGeometryWrittenToSdtfReadsBackEqual()
        {
            var factory = Container.Resolve<ISdDtfRhComponentFactory>();
            var plane = new Plane(new Point3d(1, 2, 3), Vector3d.YAxis, Vector3d.ZAxis);
            // Keys are type hint names; the asserts at the end expect the items back in this
            // order, followed by the cylinder and the mesh.
            var values = new Dictionary<string, object>
            {
                { "geometry.point3d", new Point3d(1, 2, 3) },
                { "geometry.plane", plane },
                { "geometry.line", new Line(new Point3d(0, 0, 0), new Point3d(3, 4, 5)) },
                { "geometry.circle", new Circle(plane, 2.5) },
                { "geometry.box", new Box(plane, new Interval(0, 1), new Interval(-2, 2), new Interval(0.5, 3)) },
                { "geometry.rectangle", new Rectangle3d(plane, new Interval(2, 0), new Interval(0, 1)) },
                { "geometry.transform", Transform.Translation(1, 2, 3) * Transform.Scale(Point3d.Origin, 2) },
                { "geometry.polyline", new Polyline(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0) }) },
            };
            // Each value becomes one item tagged with the type hint of its key.
            var items = values.Select(v => factory.CreateExtendedPrimitiveDataItem(v.Value, factory.CreateTypeHint(v.Key), null)).ToList<ISdDtfDataItem>();
            // a cylinder whose height starts above its base plane
            var cylinder = new Cylinder(new Circle(plane, 1), 4) { Height1 = 1 };
            items.Add(factory.CreateExtendedPrimitiveDataItem(cylinder, factory.CreateTypeHint("geometry.cylinder"), null));

            // A quad whose fourth vertex lies at z = 1, so the face is not planar.
            var mesh = new Mesh();
            mesh.Vertices.Add(new Point3d(0, 0, 0));
            mesh.Vertices.Add(new Point3d(1, 0, 0));
            mesh.Vertices.Add(new Point3d(1, 1, 0));
            mesh.Vertices.Add(new Point3d(0, 1, 1));
            mesh.Faces.AddFace(0, 1, 2, 3);
            var view = factory.CreateRhino3dmBufferView(factory.CreateBufferView(null, 0, 0, "model/vnd.3dm", null, null));
            // The buffer view reports the type hint it will use for the mesh, which is expected to
            // read back as "rhino.mesh".
            Assert.True(view.CanObjectBeAdded(mesh, out var meshTypeHint));
            items.Add(factory.CreateDataItem(view.AddObject(mesh, factory), factory.CreateTypeHint(meshTypeHint), null));

            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdtf");
            // Everything goes into one chunk named "rhino", so the reader below expects exactly
            // one chunk.
            Container.Resolve<ISdDtfWriter>().WriteToFile(factory.CreateAsset(new[] { factory.CreateChunk("rhino", null, items, null, null) }), path);
            var chunk = Container.Resolve<ISdDtfReader>().ReadFromFile(path).Chunks.Single();

            var read = chunk.Items.ToList();
            Assert.Equal(values.Keys.Concat(new[] { "geometry.cylinder", "rhino.mesh" }), read.Select(i => i.TypeHint.Name));
            // The primitives are compared by plain equality, positionally against the dictionary's
            // values.
            Assert.Equal(values.Values, read.Take(values.Count).Select(i => i.Value));
            var readCylinder = Assert.IsType<Cylinder>(read[values.Count].Value);
            Assert.Equal((cylinder.CircleAt(cylinder.Height1).Center, cylinder.TotalHeight), (readCylinder.CircleAt(readCylinder.Height1).Center, readCylinder.TotalHeight));
            // The mesh item's accessor must keep the buffer view's content type through the round
            // trip.
            Assert.Equal("model/vnd.3dm", read.Last().Accessor.BufferView.ContentType);
            var readMesh = Assert.IsType<Mesh>(read.Last().Value);
            Assert.Equal(mesh.Vertices.ToPoint3dArray(), readMesh.Vertices.ToPoint3dArray());
            Assert.Equal(mesh.Faces, readMesh.Faces);
        }
    }
}
