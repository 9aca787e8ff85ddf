/*
 * Reports the outcome of one file upload: parameter id, file id, a success flag and an optional
 * exception.
 */
namespace ElviDex.SDK.GeometryBackend
{
    public class FileUploadResult : IFileUploadResult
    {
        /// <inheritdoc/>
        public string ParameterId { get; set; }

        /// <inheritdoc/>
        public string FileId { get; set; }

        /// <inheritdoc/>
        public bool Success { get; set; }

        /// <inheritdoc/>
        public Exception? Exception { get; set; }
    }
}
