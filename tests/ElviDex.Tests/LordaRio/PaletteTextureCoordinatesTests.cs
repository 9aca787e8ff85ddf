/*
 * Runs the palette texture coordinate command on two meshes. It checks that each vertex gets the
 * coordinate of the palette cell for its colour: the object colour for a mesh without vertex
 * colours, and each vertex's own colour otherwise. Console output is captured to read the texture
 * image the command names.
 */
using System.Drawing;
using LordaRio;
using Rhino.Commands;
using Rhino.Geometry;
using Xunit;

namespace ElviDex.Tests.LordaRio
{
    [Collection("Rhino host script")]
    public class PaletteTextureCoordinatesTests
    {
        // cells of the 16 bit palette (256 x 256): red (R 31, G 0, B 0) and blue (R 0, G 0, B 31)
        static readonly Point2f Red16 = new Point2f((0.5f + (3 - 31 % 8) * 32) / 256, (0.5f + 63) / 256);
        /// <summary>
        /// Each coordinate is a texel index plus 0.5, divided by the 256-pixel size, which is the
        /// centre of that texel: for blue, U = (0.5 + 31 + 96) / 256 = 127.5 / 256 and V = (0.5 +
        /// 63 + 192) / 256 = 255.5 / 256.
        /// </summary>
        static readonly Point2f Blue16 = new Point2f((0.5f + 31 + 3 * 32) / 256, (0.5f + 63 + 3 * 64) / 256);

        [Fact]
        public void ARedMeshGetsTheRedCellAndVertexColoursGetACellEach()
        {
            var doc = GltfExportTests.NewDocument();
            var red = GltfExportTests.AddMesh(doc, GltfExportTests.Box(0, 1), Color.Red);
            var coloured = GltfExportTests.Box(2, 3);
            for (int i = 0; i < coloured.Vertices.Count; i++)
                coloured.VertexColors.Add(i % 2 == 0 ? Color.Red : Color.Blue);
            var colouredId = GltfExportTests.AddMesh(doc, coloured, Color.Red);

            var output = new StringWriter();
            var console = Console.Out;
            // The console is swapped to capture the message naming the image; finally restores it
            // even if the run throws.
            Console.SetOut(output);
            try
            {
                Assert.Equal(Result.Success, GltfExportTests.Run(ElviDexColorPaletteTextureCoordinatesCommand.Instance, "ColorPaletteBits=16", new[] { red, colouredId }));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Use the following texture image: rgb_16bits_palette.png", output.ToString());

            var redMesh = (Mesh)doc.Objects.FindId(red).Geometry;
            Assert.Equal(Enumerable.Repeat(Red16, redMesh.Vertices.Count), redMesh.TextureCoordinates);
            var colouredMesh = (Mesh)doc.Objects.FindId(colouredId).Geometry;
            // Even vertices are red and odd ones blue, so the cells alternate; the object colour,
            // also red, does not override them.
            Assert.Equal(Enumerable.Range(0, coloured.Vertices.Count).Select(i => i % 2 == 0 ? Red16 : Blue16), colouredMesh.TextureCoordinates);
        }
    }
}
