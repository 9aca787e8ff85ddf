/*
 * A buffer view holding a bitmap; the asset builder makes one for each bitmap item.
 */
using System.Drawing;

namespace ElviDex.Public.SdDtf
{
  public interface IBitmapSdDtfBufferView : ISdDtfBufferView
  {
    Bitmap Bitmap { get; }
  }
}
