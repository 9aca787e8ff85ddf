/*
 * Holds one file to upload: an id, its content stream, a content type and a filename.
 */
namespace ElviDex.SDK.GeometryBackend
{
    public class FileUploadData : IFileUploadData
    {
        /// <inheritdoc/>
        public string Id { get; set; }

        /// <inheritdoc/>
        public Stream Stream { get; set; }

        /// <inheritdoc/>
        public string ContentType { get; set; }

        /// <inheritdoc/>
        public string Filename { get; set; }
    }
}
