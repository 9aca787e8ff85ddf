using System.Drawing;
using System.Drawing.Imaging;
using ElviDex.Common.Asset;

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
        string DecodeStreamData(Stream responseStream, string contentType, ref string errMsg);

        /// <summary>
        /// The content type of data that says only "binary".
        /// </summary>
        string GenericBinaryContentType { get; }
        /// <summary>
        /// The content types the file inputs and stream exports know (main and alternative MIME types).
        /// </summary>
        IEnumerable<IFileAssetContentTypeData> GetSupportedContentTypeData();
        IFileAssetContentTypeData ContentTypeDataFromMimeType(string mimeType);
        IFileAssetContentTypeData ContentTypeDataFromFileName(string fileNameOrExtension);
        IFileAssetContentTypeData ContentTypeDataFromFileNameAndMimeType(string fileNameOrExtension, string mimeType);
        IFileAssetContentTypeData ContentTypeDataFromUIFriendlyName(string name);
        /// <summary>
        /// The other MIME types of the same kind of file as the given ones (with the given ones when includeGiven).
        /// </summary>
        IEnumerable<string> AlternativeContentTypes(string contentType, bool includeGiven = false);
        IEnumerable<string> AlternativeContentTypes(IEnumerable<string> contentTypes, bool includeGiven = false);
        /// <summary>
        /// The content type the file name says, for data sent with a generic content type (none, binary or plain text),
        /// if it is one of the accepted ones; null otherwise. The reason says what was changed, if anything.
        /// </summary>
        string FixGenericContentType(string contentType, string fileName, IEnumerable<string> acceptedContentTypes, out string reason);
    }
}
