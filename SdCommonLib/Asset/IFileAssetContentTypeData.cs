namespace ElviDex.Common.Asset
{
    /// <summary>
    /// A content type of file assets: its MIME type, file extension and the name users see
    /// (empty for the alternative spellings of a content type that has a name under its main MIME type).
    /// </summary>
    public interface IFileAssetContentTypeData
    {
        string MIMEType { get; }
        string FileExtension { get; }
        string UserFriendlyUIName { get; }
    }
}
