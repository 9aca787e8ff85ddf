/*
 * Builds a small glTF scene in memory through the component factory and checks the bytes that the
 * binary GLB 2.0 writer and the glTF 1.0 KHR_binary_glTF writer produce. Fan and Accessor append
 * each index and vertex array to one shared buffer, each array in its own buffer view. CreateAsset
 * wraps two such meshes and their materials under one root node. The tests then parse each
 * output's header, JSON and binary part, and follow the JSON indices back into the bytes, so a
 * change to chunk layout, padding or numbering fails an assertion. Each test builds its own asset,
 * so the tests share no state.
 */
using System.Drawing;
using System.Text;
using ElviDex.Common.Container;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using ElviDex.Tests.SdPublicLib;
using Xunit;

namespace ElviDex.Tests.Gltf
{
    public class GltfTests
    {
        /// <summary>
        /// Reuses the container set up by SdtfTests, so the factories resolved here come from the
        /// same registrations.
        /// </summary>
        private static IIocContainer Container => SdtfTests.Container;

        /// <summary>
        /// Copies the raw memory of a primitive array in the machine's byte order; size must be the
        /// element size, e.g. 3 ushorts with size 2 give 6 bytes, while a wrong size truncates the
        /// copy or throws.
        /// </summary>
        private static byte[] Bytes<T>(T[] values, int size)
        {
            var bytes = new byte[values.Length * size];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Appends data to the buffer and creates its buffer view and accessor, as the Rhino attribute accessor builder does.
        /// </summary>
        private static IGltfV1AttributeAccessor Accessor(IGltfV1ComponentFactory f, IGltfV1Buffer buffer, byte[] bytes,
            GltfBufferViewTarget target, GltfAccessorComponentType componentType, uint count, GltfAccessorType type,
            GltfAccessorAttributeType attribute, float[] min = null, float[] max = null, bool? normalized = null)
        {
            // Pads the buffer first so that every view starts on a 4-byte boundary, which the
            // first test later checks for each buffer view in the GLB.
            buffer.FillToMultipleBytes(4);
            // Append returns where the bytes landed; that offset becomes the view's start, and the
            // accessor reads from byte 0 of its own view.
            var offset = buffer.Append(bytes, 0, bytes.Length);
            var view = f.GltfV1BufferView(buffer, offset, bytes.Length, target);
            return f.GltfV1AttributeAccessor(view, 0, componentType, count, type, attribute, min, max, normalized);
        }

        /// <summary>
        /// A fan of n vertices on the circle of radius r at height z: positions, normals, texture coordinates and colours.
        /// </summary>
        private static IGltfV1MeshPrimitive Fan(IGltfV1ComponentFactory f, IGltfV1Buffer buffer, int n, float r, float z, IGltfV1Material material)
        {
            // Vertex i sits at angle 2πi/n; for n = 3 and r = 1 the x values are 1, -0.5, -0.5,
            // and vertex 0 is always (r, 0, z).
            var positions = Enumerable.Range(0, n).SelectMany(i => new[] { r * (float)Math.Cos(2 * Math.PI * i / n), r * (float)Math.Sin(2 * Math.PI * i / n), z }).ToArray();
            // Fan triangulation: triangles (0, i, i+1) for i = 1 .. n-2 give 3(n-2) indices, one
            // triangle for n = 3 and four (12 indices) for n = 6.
            var indices = Enumerable.Range(1, n - 2).SelectMany(i => new[] { (ushort)0, (ushort)i, (ushort)(i + 1) }).ToArray();
            // Per-axis bounds over all vertices, passed as the POSITION accessor's min and max.
            var min = new[] { 0, 1, 2 }.Select(c => Enumerable.Range(0, n).Min(i => positions[3 * i + c])).ToArray();
            var max = new[] { 0, 1, 2 }.Select(c => Enumerable.Range(0, n).Max(i => positions[3 * i + c])).ToArray();
            // The index data is appended to the buffer before any vertex attribute.
            var index = Accessor(f, buffer, Bytes(indices, 2), GltfBufferViewTarget.ELEMENT_ARRAY_BUFFER, GltfAccessorComponentType.UNSIGNED_SHORT,
                (uint)indices.Length, GltfAccessorType.SCALAR, GltfAccessorAttributeType.INDICES);
            // Attributes go in the order position, normal, texture coordinate, colour, and the
            // test expects that order back in both outputs. Normals all point along +Z, texture
            // coordinates are each position's x and y, and colours are normalised RGBA bytes with
            // green 40 * i, which stays below 256 only for i up to 6.
            return f.GltfV1MeshPrimitive(material, index, new[]
            {
                Accessor(f, buffer, Bytes(positions, 4), GltfBufferViewTarget.ARRAY_BUFFER, GltfAccessorComponentType.FLOAT, (uint)n, GltfAccessorType.VEC3, GltfAccessorAttributeType.POSITION, min, max),
                Accessor(f, buffer, Bytes(Enumerable.Range(0, n).SelectMany(i => new[] { 0f, 0f, 1f }).ToArray(), 4), GltfBufferViewTarget.ARRAY_BUFFER, GltfAccessorComponentType.FLOAT, (uint)n, GltfAccessorType.VEC3, GltfAccessorAttributeType.NORMAL),
                Accessor(f, buffer, Bytes(positions.Where((_, i) => i % 3 != 2).ToArray(), 4), GltfBufferViewTarget.ARRAY_BUFFER, GltfAccessorComponentType.FLOAT, (uint)n, GltfAccessorType.VEC2, GltfAccessorAttributeType.TEXCOORD_0),
                Accessor(f, buffer, Enumerable.Range(0, n).SelectMany(i => new byte[] { 255, (byte)(40 * i), 0, 255 }).ToArray(), GltfBufferViewTarget.ARRAY_BUFFER, GltfAccessorComponentType.UNSIGNED_BYTE, (uint)n, GltfAccessorType.VEC4, GltfAccessorAttributeType.COLOR, normalized: true),
            });
        }

        /// <summary>
        /// Two meshes, a triangle with a textured material and a hexagon with a plain red one, under a root node turning Z up to Y up.
        /// </summary>
        private static IGltfV1Asset CreateAsset()
        {
            var f = Container.Resolve<IGltfV1ComponentFactory>();
            // A white material carrying a 3 x 2 colour texture of which only pixel (0, 0) is set.
            var textured = Container.Resolve<IMaterialFactory>().Create(Color.White);
            var bitmap = new Bitmap(3, 2);
            bitmap.SetPixel(0, 0, Color.Blue);
            textured.SetTexture(TextureType.Color, bitmap);
            var utilities = Container.Resolve<IGltfV1MaterialUtilities>();
            // The converted glTF materials land in the cache under the dictionary's keys 1 and 2,
            // where the fans below look them up.
            var cache = utilities.CreateEmptyCache();
            utilities.CreateGltfV1Materials(new Dictionary<int, IMaterial> { { 1, textured }, { 2, Container.Resolve<IMaterialFactory>().Create(Color.FromArgb(255, 255, 0, 0)) } }, cache);

            // One buffer holds the data of both meshes, so all their views end up in the single
            // GLB BIN chunk.
            var buffer = f.GltfV1Buffer();
            // Triangle: n = 3, radius 1 at z = 0, textured material; the hexagon below has n = 6,
            // radius 2 at z = 5 and the red material.
            var triangle = f.GltfV1Node(f.GltfV1Mesh(new[] { Fan(f, buffer, 3, 1, 0, cache.GltfMaterials[1]) }, "triangle"), null, "A");
            var hexagon = f.GltfV1Node(f.GltfV1Mesh(new[] { Fan(f, buffer, 6, 2, 5, cache.GltfMaterials[2]) }, "hexagon"), null, "B");
            // Read column by column, as glTF stores node matrices, this keeps x, sends y to -z and
            // z to y.
            var zUpToYUp = new float[] { 1, 0, 0, 0, 0, 0, -1, 0, 0, 1, 0, 0, 0, 0, 0, 1 };
            // The one root node keeps its children in the order triangle, hexagon, which the tests
            // rely on when they reach meshes by child position.
            return f.GltfV1Asset(new List<IGltfV1Node> { f.GltfV1Node(new[] { triangle, hexagon }, "TransformZUpToYUp", zUpToYUp) }, null);
        }

        /// <summary>
        /// Assumes the writers return a MemoryStream; any other stream type fails the cast.
        /// </summary>
        private static byte[] ToArray(Stream stream) => ((MemoryStream)stream).ToArray();

        /// <summary>
        /// BitConverter uses the machine's byte order, which agrees with these little-endian header
        /// fields only on little-endian machines.
        /// </summary>
        private static uint U32(byte[] bytes, long offset) => BitConverter.ToUInt32(bytes, (int)offset);

        [Fact]
        public void MeshesWithMaterialsToGlb2AndBinaryGltf1()
        {
            // GLB 2: 12-byte header, a JSON chunk padded with spaces, a BIN chunk padded to 4 bytes
            var glb = ToArray(CreateAsset().CreateBinaryGltfV2());
            Assert.Equal("glTF", Encoding.ASCII.GetString(glb, 0, 4));
            Assert.Equal(2u, U32(glb, 4));
            // Offsets 0, 4 and 8 hold magic, version and total length; the length must cover the
            // whole array, so stray trailing bytes fail here.
            Assert.Equal((uint)glb.Length, U32(glb, 8));
            var jsonLength = U32(glb, 12);
            // The first chunk must have the GLB JSON chunk type, and its length must be a multiple
            // of 4.
            Assert.Equal(0x4E4F534Au, U32(glb, 16));
            Assert.Equal(0u, jsonLength % 4);
            var json = JObject.Parse(Encoding.UTF8.GetString(glb, 20, (int)jsonLength));
            // Start of the BIN data: the 12-byte header and the 8-byte JSON chunk header, then the
            // JSON, then the 8-byte BIN chunk header whose length and type sit just before it.
            var bin = 20 + jsonLength + 8;
            var binLength = U32(glb, bin - 8);
            Assert.Equal(0x004E4942u, U32(glb, bin - 4));
            Assert.Equal(0u, binLength % 4);
            // The BIN chunk must end the file exactly, so no third chunk or extra padding follows.
            Assert.Equal((long)glb.Length, bin + binLength);

            Assert.Equal("2.0", (string)json["asset"]["version"]);
            // A GLB-embedded buffer has no uri, and its byteLength equals the BIN chunk length,
            // padding included.
            var buffer = (JObject)json["buffers"].Single();
            Assert.Equal(binLength, (uint)buffer["byteLength"]);
            Assert.Null(buffer["uri"]);
            Assert.Equal(0, (int)json["scene"]);
            // Follows the default scene to its single root node, then each child node to its mesh,
            // keeping child order.
            var root = json["nodes"][(int)json["scenes"][0]["nodes"].Single()];
            Assert.Equal(16, root["matrix"].Count());
            var meshes = root["children"].Select(c => json["meshes"][(int)json["nodes"][(int)c]["mesh"]]).ToList();
            Assert.Equal(new[] { "triangle", "hexagon" }, meshes.Select(m => (string)m["name"]));

            JToken AccessorOf(JToken primitive, string attribute) => json["accessors"][(int)primitive["attributes"][attribute]];
            // Reads float i of an accessor straight from the file: BIN data start plus the view's
            // byteOffset plus the accessor's byteOffset plus 4 i.
            float Float(JToken accessor, int i) => BitConverter.ToSingle(glb, (int)(bin + (long)json["bufferViews"][(int)accessor["bufferView"]]["byteOffset"] + (long)accessor["byteOffset"] + 4 * i));
            // Each mesh is checked against the n and r that CreateAsset gave its fan.
            foreach (var (mesh, n, r) in new[] { (meshes[0], 3, 1f), (meshes[1], 6, 2f) })
            {
                var primitive = mesh["primitives"].Single();
                // Mode 4 is glTF's TRIANGLES.
                Assert.Equal(4, (int)primitive["mode"]);
                // Version 2 names the colour attribute COLOR_0.
                Assert.Equal(new[] { "POSITION", "NORMAL", "TEXCOORD_0", "COLOR_0" }, ((JObject)primitive["attributes"]).Properties().Select(p => p.Name));
                var indices = json["accessors"][(int)primitive["indices"]];
                // 3(n - 2) gives 3 indices for the triangle and 12 for the hexagon; 5123 is glTF's
                // unsigned short and 34963 its element array target.
                Assert.Equal(3 * (n - 2), (int)indices["count"]);
                Assert.Equal(5123, (int)indices["componentType"]);
                Assert.Equal(34963, (int)json["bufferViews"][(int)indices["bufferView"]]["target"]);
                var position = AccessorOf(primitive, "POSITION");
                Assert.Equal(n, (int)position["count"]);
                Assert.Equal(("VEC3", 5126), ((string)position["type"], (int)position["componentType"]));
                // Vertex 0 lies at angle 0, so its x is r, which is also the largest x checked
                // against max below.
                Assert.Equal(r, Float(position, 0));
                // The smallest x is r cos(2π/3) = -0.5 for the triangle and r cos(π) = -2 for the
                // hexagon; it is compared to 5 decimals because the file holds floats and the
                // expectation is a double.
                Assert.Equal(Enumerable.Range(0, n).Min(i => r * Math.Cos(2 * Math.PI * i / n)), (double)position["min"][0], 5);
                Assert.Equal(r, (float)position["max"][0]);
                Assert.Equal(34962, (int)json["bufferViews"][(int)position["bufferView"]]["target"]);
                Assert.Equal(("VEC2", n), ((string)AccessorOf(primitive, "TEXCOORD_0")["type"], (int)AccessorOf(primitive, "TEXCOORD_0")["count"]));
                var color = AccessorOf(primitive, "COLOR_0");
                // 5121 is unsigned byte, and normalized must be written so that the bytes read as
                // 0 to 1 colour values.
                Assert.Equal((5121, true), ((int)color["componentType"], (bool)color["normalized"]));
                // Tightly packed VEC3 floats carry no byteStride in GLB, unlike the glTF 1.0
                // output checked below.
                Assert.Null(position["byteStride"]);
            }
            foreach (var view in json["bufferViews"])
            {
                // Every view, the image view included, starts 4-byte aligned and lies inside the
                // BIN chunk.
                Assert.Equal(0, (long)view["byteOffset"] % 4);
                Assert.True((long)view["byteOffset"] + (long)view["byteLength"] <= binLength);
            }

            // Follows material, texture and image indices from the triangle's primitive to the
            // embedded texture.
            var textured = json["materials"][(int)meshes[0]["primitives"][0]["material"]];
            var image = json["images"][(int)json["textures"][(int)textured["pbrMetallicRoughness"]["baseColorTexture"]["index"]]["source"]];
            Assert.Equal("image/png", (string)image["mimeType"]);
            var imageView = json["bufferViews"][(int)image["bufferView"]];
            // The image view has no target because it holds neither vertex nor index data, and its
            // bytes begin with the PNG signature.
            Assert.Null(imageView["target"]);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, glb.Skip((int)(bin + (long)imageView["byteOffset"])).Take(4));
            // White and pure red give 1 and 0 whether or not colours are converted to linear, so
            // these factors do not depend on such a conversion.
            Assert.Equal(new[] { 1.0, 1.0, 1.0, 1.0 }, textured["pbrMetallicRoughness"]["baseColorFactor"].Select(v => (double)v));
            var plain = json["materials"][(int)meshes[1]["primitives"][0]["material"]];
            Assert.Equal(new[] { 1.0, 0.0, 0.0, 1.0 }, plain["pbrMetallicRoughness"]["baseColorFactor"].Select(v => (double)v));
            Assert.Null(plain["pbrMetallicRoughness"]["baseColorTexture"]);
            // The red material is opaque and untextured, and the count of 2 means no material is
            // written twice.
            Assert.Equal("OPAQUE", (string)plain["alphaMode"]);
            Assert.Equal(2, json["materials"].Count());

            // glTF 1.0 with KHR_binary_glTF: 20-byte header, the JSON content padded to 4 bytes, then the body
            var gltf1 = ToArray(CreateAsset().CreateBinaryGltfV1());
            Assert.Equal("glTF", Encoding.ASCII.GetString(gltf1, 0, 4));
            // Version 1 here, and the field at 16 is the content format, 0 for JSON content.
            Assert.Equal(1u, U32(gltf1, 4));
            Assert.Equal((uint)gltf1.Length, U32(gltf1, 8));
            var contentLength = U32(gltf1, 12);
            Assert.Equal(0u, U32(gltf1, 16));
            Assert.Equal(0u, contentLength % 4);
            // glTF 1.0 keys each top-level collection by string ID, so the lookups below use
            // strings, not positions.
            var json1 = JObject.Parse(Encoding.UTF8.GetString(gltf1, 20, (int)contentLength));
            // The body after header and content forms the binary_glTF buffer, whose uri the
            // extension sets to "data:,".
            Assert.Equal(gltf1.Length - 20 - contentLength, (long)json1["buffers"]["binary_glTF"]["byteLength"]);
            Assert.Equal("data:,", (string)json1["buffers"]["binary_glTF"]["uri"]);
            Assert.Equal(new[] { "KHR_binary_glTF", "KHR_materials_common" }, json1["extensionsUsed"].Select(e => (string)e));
            // Default scene ID, then its single root node; below, the second child, which
            // CreateAsset made the hexagon.
            var root1 = json1["nodes"][(string)json1["scenes"][(string)json1["scene"]]["nodes"].Single()];
            var hexagon1 = json1["meshes"][(string)json1["nodes"][(string)root1["children"][1]]["meshes"].Single()];
            var primitive1 = hexagon1["primitives"].Single();
            // glTF 1.0 names the colour attribute COLOR.
            Assert.Equal(new[] { "POSITION", "NORMAL", "TEXCOORD_0", "COLOR" }, ((JObject)primitive1["attributes"]).Properties().Select(p => p.Name));
            var position1 = json1["accessors"][(string)primitive1["attributes"]["POSITION"]];
            // The glTF 1.0 output writes an explicit stride: 3 floats of 4 bytes give 12.
            Assert.Equal((6, 12u), ((int)position1["count"], (uint)position1["byteStride"]));
            Assert.Equal("binary_glTF", (string)json1["bufferViews"][(string)position1["bufferView"]]["buffer"]);
            // Materials use KHR_materials_common with the LAMBERT technique and the red as diffuse
            // colour.
            var common = json1["materials"][(string)primitive1["material"]]["extensions"]["KHR_materials_common"];
            Assert.Equal("LAMBERT", (string)common["technique"]);
            Assert.Equal(new[] { 1.0, 0.0, 0.0, 1.0 }, common["values"]["diffuse"].Select(v => (double)v));
            Assert.Equal(2, ((JObject)json1["materials"]).Count);
        }

        [Fact]
        public void AccessorsSharingABufferViewListItOnce()
        {
            // the polyline builder gives each polyline an index accessor into one buffer view of all the indices
            var f = Container.Resolve<IGltfV1ComponentFactory>();
            var buffer = f.GltfV1Buffer();
            // Three collinear points along x, the only vertex attribute of both lines.
            var positions = Accessor(f, buffer, Bytes(new float[] { 0, 0, 0, 1, 0, 0, 2, 0, 0 }, 4), GltfBufferViewTarget.ARRAY_BUFFER, GltfAccessorComponentType.FLOAT,
                3, GltfAccessorType.VEC3, GltfAccessorAttributeType.POSITION, new float[] { 0, 0, 0 }, new float[] { 2, 0, 0 });
            // Padded by hand because this view is made without the Accessor helper.
            buffer.FillToMultipleBytes(4);
            // One 8-byte view holds four ushort indices, two per line: (0, 1) and (1, 2).
            var indices = f.GltfV1BufferView(buffer, buffer.Append(Bytes(new ushort[] { 0, 1, 1, 2 }, 2), 0, 8), 8, GltfBufferViewTarget.ELEMENT_ARRAY_BUFFER);
            // Each line's index accessor starts at byte 0 or 4 of the shared view, two 2-byte
            // indices apart, and has no material.
            var lines = new[] { 0, 4 }.Select(offset => f.GltfV1MeshPrimitive(null,
                f.GltfV1AttributeAccessor(indices, offset, GltfAccessorComponentType.UNSIGNED_SHORT, 2, GltfAccessorType.SCALAR, GltfAccessorAttributeType.INDICES),
                new[] { positions }, GltfMeshPrimitiveMode.LINES)).ToList();
            var asset = f.GltfV1Asset(new[] { f.GltfV1Node(f.GltfV1Mesh(lines), null, "lines") });

            var glb = ToArray(asset.CreateBinaryGltfV2());
            var json = JObject.Parse(Encoding.UTF8.GetString(glb, 20, (int)U32(glb, 12)));
            // Only two views are written, positions and the shared indices, so the shared view is
            // not repeated per accessor.
            Assert.Equal(2, json["bufferViews"].Count());
            // Both index accessors point at view 0 with byte offsets 0 and 4, so the test expects
            // the shared index view first although the position view was made first.
            Assert.Equal(new[] { (0, 0), (0, 4) }, json["meshes"][0]["primitives"].Select(p => json["accessors"][(int)p["indices"]]).Select(a => ((int)a["bufferView"], (int)a["byteOffset"])));
            // The glTF 1.0 output must list the same two views.
            var gltf1 = ToArray(asset.CreateBinaryGltfV1());
            Assert.Equal(2, ((JObject)JObject.Parse(Encoding.UTF8.GetString(gltf1, 20, (int)U32(gltf1, 12)))["bufferViews"]).Count);
        }
    }
}
