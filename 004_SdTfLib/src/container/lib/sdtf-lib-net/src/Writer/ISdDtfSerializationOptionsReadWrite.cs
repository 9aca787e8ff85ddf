/*
 * Re-declares the read-only options with setters, using new to hide the inherited getters; file
 * info is set through SetFileInfo.
 */
using System.Drawing.Imaging;

namespace ElviDex.Public.SdDtf.Writer
{
  public interface ISdDtfSerializationOptionsReadWrite : ISdDtfSerializationOptionsReadOnly
  {
    new ImageFormat ImageFormat { get; set; }
    new long? ImageQuality { get; set; }
    new int Rhino3dmVersion { get; set; }
    new bool EnableBufferViewGzipCompression { get; set; }
    void SetFileInfo(ISdtfFileInfo fileInfo);
  }
}
