/*
 * Round-trips a sample sdTF asset through the writer and reader resolved from the container. It
 * also checks the file's binary header, the decoded items, and the reader's rejection of malformed
 * input. WriteSampleAsset builds one chunk: a branch node with a nested leaf node, plus a material
 * and a bitmap image. It writes the chunk to a new temporary file and returns the path, and each
 * test starts from that file. The read-back test first inspects the raw header bytes, then finds
 * the chunk by its Name attribute and compares the decoded values with what was written. The two
 * failure tests give the reader a patched copy or a stream of unrelated bytes.
 */
using System.Drawing;
using ElviDex.Common.Container;
using ElviDex.Public.Material;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Builder;
using ElviDex.Public.SdDtf.CustomTypes;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using Xunit;

namespace ElviDex.Tests.SdPublicLib
{
    public class SdtfTests
    {
        /// <summary>
        /// The container as a plug-in starts it: names that have no assembly here are skipped.
        /// </summary>
        internal static readonly IIocContainer Container = Initializer.InitializeContainer(
            typeof(SdtfTests).Assembly,
            new List<string> { "SdCommonInterfaces", "SdCommonLib", "SdPublicInterfaces", "SdPublicLib", "SdTfInterfaces", "SdTfLib", "SdAwsConnectorPublicLib", "TalvoNor", "TalvoNor.SdTf" });

        /// <summary>
        /// Each call writes to a file named by a new Guid in the temp folder, so tests never read
        /// each other's output.
        /// </summary>
        private static string WriteSampleAsset()
        {
            var factory = Container.Resolve<ISdDtfComponentFactory>();
            var custom = Container.Resolve<ISdTfCustomTypeFactory>();
            var materialBuilder = Container.Resolve<IMaterialSdDtfDataItemBuilder>();
            // The 0.5 and 0.25 are read back as Metalness and Roughness in
            // AssetWrittenToFileReadsBack, so their order in this call decides which property each
            // one fills.
            var material = Container.Resolve<IMaterialFactory>().Create(Color.FromArgb(255, 0, 0, 255), 0.5, 0.25, 0, null, null, false);
            // Both helpers pass null attributes. The type hint name given here is what the
            // read-back test uses to identify each item.
            ISdDtfDataItem Primitive(object value, string typeHint) => factory.CreateSystemPrimitiveDataItem(value, factory.CreateTypeHint(typeHint), null);
            ISdDtfDataItem Extended(object value, string typeHint) => factory.CreateExtendedPrimitiveDataItem(value, factory.CreateTypeHint(typeHint), null);

            // A 4 by 3 bitmap with a single red pixel at (1, 2). The read-back test checks the
            // size, that pixel, and the buffer view's content type.
            var bitmap = new Bitmap(4, 3);
            bitmap.SetPixel(1, 2, Color.FromArgb(255, 255, 0, 0));
            var image = factory.CreateDataItem(factory.CreateAccessor(factory.CreateBitmapBufferView(bitmap)), factory.CreateTypeHint("image"), null);

            // The leaf has no child nodes. Its four primitives are compared after reading in this
            // same order, both by value and by type hint name.
            var leaf = factory.CreateNode("leaf", null,
                new[] { Primitive(1.5, "double"), Primitive("text", "string"), Primitive(42, "int32"), Primitive(true, "boolean") },
                factory.CreateTypeHint("list"),
                factory.CreateAttributes(new Dictionary<string, object> { { "Layer", Primitive("L1", "string") } }));
            // Each of the branch's four items has a distinct type hint. The read-back test keys
            // them by hint name with ToDictionary, which would throw on a duplicate.
            var branch = factory.CreateNode("branch", new[] { leaf },
                new[]
                {
                    Extended(Color.FromArgb(255, 255, 0, 0), "color"),
                    Extended(custom.CreateComplex(1, 2), "geometry.complex"),
                    Extended(custom.CreateInterval2(0, 1, 2, 3), "geometry.interval2"),
                    Extended(custom.CreatePath(new[] { 0, 2 }), "grasshopper.path"),
                },
                null, null);
            // The chunk's own name is "chunk-id". The reader's selection logic finds it through
            // its Name attribute "X" instead.
            var chunk = factory.CreateChunk("chunk-id", new[] { branch }, new[] { materialBuilder.CreateDataItem(material), image },
                factory.CreateTypeHint("grasshopper.tree"),
                factory.CreateAttributes(new Dictionary<string, object> { { "Name", Primitive("X", "string") } }));

            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdtf");
            // WriteToFile returns the number of bytes written, which must equal the size of the
            // file on disk.
            var length = Container.Resolve<ISdDtfWriter>().WriteToFile(factory.CreateAsset(new[] { chunk }), path);
            Assert.Equal(length, new FileInfo(path).Length);
            return path;
        }

        [Fact]
        public void AssetWrittenToFileReadsBack()
        {
            var path = WriteSampleAsset();

            // The first 20 bytes form the header: the four ASCII bytes "sdtf", then uint fields at
            // offsets 4, 8, 12 and 16.
            var bytes = File.ReadAllBytes(path);
            Assert.Equal("sdtf", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
            Assert.Equal(1u, BitConverter.ToUInt32(bytes, 4));
            // Offset 8 holds the total file length, and offset 12 holds the length of the content
            // that follows the header.
            Assert.Equal((uint)bytes.Length, BitConverter.ToUInt32(bytes, 8));
            var contentLength = BitConverter.ToUInt32(bytes, 12);
            // Offset 16 is the content format field. It must be 0 here, and
            // ReaderRefusesAContentFormatOtherThanJson sets it to 1.
            Assert.Equal(0u, BitConverter.ToUInt32(bytes, 16));
            // The content length is a multiple of 4.
            Assert.Equal(0u, contentLength % 4);
            // Buffer data such as the image follows the content, so the file is strictly longer
            // than the header plus the content.
            Assert.True(20 + contentLength < bytes.Length);

            var asset = Container.Resolve<ISdDtfReader>().ReadFromFile(path);
            Assert.Equal("ElviDexSdtfWriter", asset.FileInfo.Generator);
            Assert.Contains("ElviDex", asset.FileInfo.Copyright);
            // Selection is done only by the Name attribute; the other criteria are null.
            Assert.True(asset.TryGetChunkBySelectionLogic(null, "X", null, null, out var chunk));
            Assert.Equal("chunk-id", chunk.Name);
            Assert.Equal("grasshopper.tree", chunk.TypeHint.Name);

            // The material is found by its item interface; Single requires exactly one.
            var material = (IMaterial)chunk.Items.OfType<IMaterialSdDtfDataItem>().Single().Value;
            Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), material.Color.ToArgb());
            Assert.Equal(0.5, material.Metalness);
            Assert.Equal(0.25, material.Roughness);
            var image = chunk.Items.Single(i => i.TypeHint.Name == "image");
            var bitmap = (Bitmap)image.Value;
            Assert.Equal(new Size(4, 3), bitmap.Size);
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(1, 2).ToArgb());
            // The bitmap's buffer view is stored with the PNG content type.
            Assert.Equal("image/png", image.Accessor.BufferView.ContentType);

            var branch = chunk.Nodes.Single();
            Assert.Equal("branch", branch.Name);
            var values = branch.Items.ToDictionary(i => i.TypeHint.Name, i => i.Value);
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), ((Color)values["color"]).ToArgb());
            Assert.True(new SdTfComplex(1, 2).Equals((ISdTfComplex)values["geometry.complex"]));
            Assert.True(new SdTfInterval2(0, 1, 2, 3).Equals((ISdTfInterval2)values["geometry.interval2"]));
            Assert.Equal(new[] { 0, 2 }, ((ISdTfPath)values["grasshopper.path"]).Indices);

            var leaf = branch.Nodes.Single();
            Assert.Equal("list", leaf.TypeHint.Name);
            // The values are compared as boxed objects, so 42 must come back as an int, not a long
            // or a double, for this to pass.
            Assert.Equal(new object[] { 1.5, "text", 42, true }, leaf.Items.Select(i => i.Value).ToArray());
            Assert.Equal(new[] { "double", "string", "int32", "boolean" }, leaf.Items.Select(i => i.TypeHint.Name).ToArray());
            Assert.True(leaf.Attributes.TryGetValue("Layer", out var layer));
            Assert.Equal("L1", layer.Value);
        }

        [Fact]
        public void ReaderRefusesAContentFormatOtherThanJson()
        {
            // The header's content format field at offset 16 is changed from 0 to 1, and the
            // reader refuses the stream with this message.
            var bytes = File.ReadAllBytes(WriteSampleAsset());
            bytes[16] = 1;

            var e = Assert.Throws<ArgumentException>(() => Container.Resolve<ISdDtfReader>().ReadFromStream(new MemoryStream(bytes)));
            Assert.Equal("Unexpected format for content", e.Message);
        }

        [Fact]
        public void ReaderRefusesAStreamThatIsNoSdtf()
        {
            // These eight bytes do not start with "sdtf", so the reader throws on the first check.
            var e = Assert.Throws<ArgumentException>(() => Container.Resolve<ISdDtfReader>().ReadFromStream(new MemoryStream(System.Text.Encoding.ASCII.GetBytes("glTF0000"))));
            Assert.Equal("Not a binary SdDtf asset", e.Message);
        }
    }
}
