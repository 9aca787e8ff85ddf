/*
 * Copies the source image once into a pinned int array that also backs Bitmap, so SetPixel changes
 * show in Bitmap directly. Dispose must run to unpin the array.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ElviDex.Common.Imaging
{
    /// <summary>
    /// A 32-bit ARGB copy of a bitmap whose pixels are read and written directly in managed memory;
    /// <see cref="Bitmap"/> shows them.
    /// </summary>
    public class DirectBitmap : IDisposable
    {
        private readonly int[] Bits;
        private GCHandle BitsHandle;

        public DirectBitmap(Bitmap source)
        {
            Width = source.Width;
            Height = source.Height;
            // One int per pixel, row by row, matching the stride of Width * 4 bytes. Pixel (2, 1)
            // in a 10-wide image is at index 12.
            Bits = new int[Width * Height];
            BitsHandle = GCHandle.Alloc(Bits, GCHandleType.Pinned);
            Bitmap = new Bitmap(Width, Height, Width * 4, PixelFormat.Format32bppArgb, BitsHandle.AddrOfPinnedObject());
            using (var graphics = Graphics.FromImage(Bitmap))
            {
                // SourceCopy writes source alpha as is instead of blending it onto the empty
                // buffer.
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.DrawImage(source, new Rectangle(0, 0, Width, Height));
            }
        }

        public Bitmap Bitmap { get; }
        public int Width { get; }
        public int Height { get; }

        public Color GetPixel(int x, int y) => Color.FromArgb(Bits[x + y * Width]);

        public void SetPixel(int x, int y, Color color) => Bits[x + y * Width] = color.ToArgb();

        public void Dispose()
        {
            Bitmap.Dispose();
            if (BitsHandle.IsAllocated)
                BitsHandle.Free();
        }
    }
}
