namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// A file to upload for a file parameter.
    /// </summary>
    public interface IFileUploadData
    {
        /// <summary>
        /// The id of the parameter.
        /// </summary>
        string Id { get; }

        Stream Stream { get; }

        string ContentType { get; }

        string Filename { get; }
    }

    /// <summary>
    /// The result of a file upload.
    /// </summary>
    public interface IFileUploadResult
    {
        string ParameterId { get; }

        string FileId { get; }

        bool Success { get; }

        Exception? Exception { get; }
    }
}
