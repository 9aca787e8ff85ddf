/*
 * Read-only options for writing sdTF: image encoding, 3dm version, buffer view gzip compression
 * and file info.
 */
using System.Drawing.Imaging;

namespace ElviDex.Public.SdDtf.Writer
{
  public interface ISdDtfSerializationOptionsReadOnly
  {
    ImageFormat ImageFormat { get; }
    long? ImageQuality { get; }
    int Rhino3dmVersion { get; }
    bool EnableBufferViewGzipCompression { get; }
    ISdtfFileInfo FileInfo { get; }
    string Copyright { get; }
  }
}
