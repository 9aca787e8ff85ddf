using System.Drawing.Imaging;
using ElviDex.Public.SdDtf;

namespace ElviDex.Public.SdDtf.Writer
{
    internal class SdDtfSerializationOptions : ISdDtfSerializationOptionsReadWrite, ISdDtfSerializationOptionsReadOnly
    {
        public SdDtfSerializationOptions() : this(null)
        {
        }

        public SdDtfSerializationOptions(string copyright)
        {
            this.ImageFormat = ImageFormat.Png;
            this.ImageQuality = null;
            this.Rhino3dmVersion = 6;
            this.EnableBufferViewGzipCompression = true;
            Copyright = copyright;
        }

        public ImageFormat ImageFormat { get; set; }
        public long? ImageQuality { get; set; }
        public int Rhino3dmVersion { get; set; }
        public bool EnableBufferViewGzipCompression { get; set; }
        public ISdtfFileInfo FileInfo { get; private set; }
        public string Copyright { get; private set; }

        /// <summary>
        /// The only way to assign FileInfo. It stays null until this is called.
        /// </summary>
        public void SetFileInfo(ISdtfFileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }
    }
}
