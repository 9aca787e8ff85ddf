/*
 * Builds an sdgTF asset through the sdgTF component factory, with one polyline, Bezier curve,
 * point array and surface patch plus sphere, cylinder, circle and arc lists, writes it as a binary
 * blob and reads it back by hand. The header is parsed at fixed offsets, and the JSON maps each
 * geometry to named accessors. The local Floats helper follows an accessor's byteOffset into the
 * float data after the JSON and compares the stored numbers with the inputs.
 */
using System.Text;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Sdgtf;
using ElviDex.Tests.SdPublicLib;
using Xunit;

namespace ElviDex.Tests.Gltf
{
    public class SdgtfTests
    {
        [Fact]
        public void CurvesSurfacesAndPrimitivesToSdgtfBlob()
        {
            var f = SdPublicLib.SdtfTests.Container.Resolve<ISdgtfComponentFactory>();
            // Sixteen floats with 5 at index 12, the translation slot of a column-major matrix, so
            // this moves by 5 along x.
            var move = f.SdgtfTransform(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 5, 0, 0, 1 });
            var polyline = f.SdgtfPolyline(new float[] { 0, 0, 0, 1, 0, 0, 1, 1, 0 }, new[] { move });
            // Three control points with weights 1, 0.5, 1 and four knots for degree 2.
            var curve = f.SdgtfBezierCurve(new float[] { 0, 0, 0, 1, 2, 0, 2, 0, 0 }, new float[] { 1, 0.5f, 1 }, new float[] { 0, 0, 1, 1 }, 2);
            var points = f.SdgtfPointArray(new float[] { 7, 8, 9, 10, 11, 12 });
            // Twelve floats 0 to 11 form a 2 x 2 grid of control points, degree 1 both ways, with
            // four weights and knot vectors {0, 1}.
            var patch = f.SdgtfSurfacePatch(Enumerable.Range(0, 12).Select(i => (float)i).ToArray(), new float[] { 1, 1, 1, 1 }, new float[] { 0, 1 }, new float[] { 0, 1 }, 1, 1, 2, 2);
            var asset = f.SdgtfAsset(f.SdgtfBuffer(), new[] { polyline }, new[] { curve }, new[] { points }, new[] { patch },
                f.SdgtfSphereList(new[] { f.SdgtfSphere(new float[] { 1, 2, 3 }, 4), f.SdgtfSphere(new float[] { 5, 6, 7 }, 8) }),
                f.SdgtfCylinderList(new[] { f.SdgtfCylinder(new float[] { 0, 0, 0 }, new float[] { 0, 0, 3 }, 0.5f) }),
                f.SdgtfCircleList(new[] { f.SdgtfCircle(new float[] { 0, 0, 1 }, new float[] { 1, 0, 0 }, new float[] { 0, 1, 0 }, 2) }),
                f.SdgtfArcList(new[] { f.SdgtfArc(new float[] { 0, 0, 2 }, new float[] { 1, 0, 0 }, new float[] { 0, 1, 0 }, 3, 0, 1.5f) }));

            // header: "sdgTF", version, total length, JSON length and type; JSON padded so that the float buffer starts 4-byte aligned
            var blob = ((MemoryStream)asset.CreateBinarySdgtf()).ToArray();
            Assert.Equal("sdgTF", Encoding.ASCII.GetString(blob, 0, 5));
            Assert.Equal(1u, BitConverter.ToUInt32(blob, 5));
            Assert.Equal((uint)blob.Length, BitConverter.ToUInt32(blob, 9));
            // Bytes 13 to 16 hold the JSON length and bytes 17 to 20 a type field that must be 0;
            // the JSON starts at 21.
            var jsonLength = BitConverter.ToInt32(blob, 13);
            Assert.Equal(0u, BitConverter.ToUInt32(blob, 17));
            // With a 21-byte header the JSON length must be 3 more than a multiple of 4; e.g. 103
            // bytes give bin = 124.
            var bin = 21 + jsonLength;
            Assert.Equal(0, bin % 4);
            var json = JObject.Parse(Encoding.ASCII.GetString(blob, 21, jsonLength));
            Assert.Equal("ElviDexGeometryTransferFormat", (string)json["asset"]["format"]["name"]);

            // Checks that the named accessor holds floats (5126) and lies aligned and in bounds,
            // then reads count floats from its byteOffset; the caller supplies count, which is
            // never read from the accessor.
            float[] Floats(JToken geometry, string name, int count)
            {
                var accessor = json["accessors"][(string)geometry["accessors"][name]];
                Assert.Equal(5126, (int)accessor["componentType"]);
                var offset = bin + (int)accessor["byteOffset"];
                Assert.Equal(0, offset % 4);
                Assert.True(offset + 4 * count <= blob.Length);
                return Enumerable.Range(0, count).Select(i => BitConverter.ToSingle(blob, offset + 4 * i)).ToArray();
            }

            var line = json["polyline"]["polyline_0"];
            Assert.Equal((3, "VEC3"), ((int)json["accessors"][(string)line["accessors"]["POSITION"]]["count"], (string)json["accessors"][(string)line["accessors"]["POSITION"]]["type"]));
            Assert.Equal(new float[] { 0, 0, 0, 1, 0, 0, 1, 1, 0 }, Floats(line, "POSITION", 9));
            Assert.Equal("transform_0", (string)line["transformations"].Single());
            Assert.Equal(5f, (float)json["transforms"].Single()["matrix"][12]);
            var bezier = json["bezierCurve"]["beziercurve_0"];
            Assert.Equal(2, (int)bezier["degree"]);
            Assert.Equal(new float[] { 0, 0, 1, 1 }, Floats(bezier, "KNOTS", 4));
            Assert.Equal(new float[] { 1, 0.5f, 1 }, Floats(bezier, "WEIGHTS", 3));
            // Floats 3 to 5 are the second control point.
            Assert.Equal(new float[] { 1, 2, 0 }, Floats(bezier, "CONTROL_POINTS", 9).Skip(3).Take(3));
            Assert.Equal(new float[] { 7, 8, 9, 10, 11, 12 }, Floats(json["pointArray"]["point_0"], "POINT_ARRAY", 6));
            var surface = json["surfacePatches"]["surfacepatch_0"];
            Assert.Equal((1, 1, 2, 2), ((int)surface["degreeU"], (int)surface["degreeV"], (int)surface["cpCountU"], (int)surface["cpCountV"]));
            Assert.Equal(11f, Floats(surface, "CONTROL_POINTS", 12)[11]);
            Assert.Equal(new float[] { 0, 1 }, Floats(surface, "KNOTS_V", 2));
            // Both spheres share one accessor holding centre and radius per sphere: 4 floats each,
            // 8 in all.
            Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6, 7, 8 }, Floats(json["spheres"], "SPHERES", 8));
            // The cylinder accessor lists the second point given, (0, 0, 3), before the first,
            // then the radius.
            Assert.Equal(new float[] { 0, 0, 3, 0, 0, 0, 0.5f }, Floats(json["cylinders"], "GEOMETRY_CYLINDER_TOP", 7));
            // Ten circle floats: three vectors of three floats, then the radius 2 at index 9.
            Assert.Equal(2f, Floats(json["circles"], "GEOMETRY_CIRCLE", 10)[9]);
            // The last three of the twelve arc floats are the last three arguments, 3, 0 and 1.5.
            Assert.Equal(new float[] { 3, 0, 1.5f }, Floats(json["arcs"], "GEOMETRY_ARC", 12).Skip(9));
            Assert.Equal(13, ((JObject)json["accessors"]).Count);
            // Every accessor starts inside the blob.
            Assert.True(bin + (int)json["accessors"].Values().Max(a => (int)a["byteOffset"]) < blob.Length);
        }
    }
}
