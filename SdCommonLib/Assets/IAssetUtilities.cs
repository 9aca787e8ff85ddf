using System.Drawing;
using System.Drawing.Imaging;

namespace ElviDex.Common.Assets
{
    /// <summary>
    /// Content types, file endings, compression and decoding of asset streams.
    /// </summary>
    public interface IAssetUtilities
    {
        /// <summary>
        /// The content encoding of gzip-compressed data.
        /// </summary>
        string GZIP { get; }
        MemoryStream GzipCompress(Stream stream);
        Stream GzipDecompress(Stream stream);

        bool CheckURLValidHttp(string source);
        bool CheckURLValidS3(string source);
        string ContentTypeFromFileName(string fileNameOrType, string defaultContentType = null);
        string FileEndingFromContentType(string contentType, string defaultFileEnding = null);
        bool IsBinaryContentType(string contentType);
        bool UseGzipCompressionForContentType(string contentType);
        bool BitmapToStreamVariableQuality(Stream stream, Bitmap bmp, ImageFormat format, long quality = 100);
        string DecodeStreamData(Stream responseStream, string contentType, out string errMsg);
    }
}
