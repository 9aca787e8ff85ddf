namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for document user information.
/// </summary>
public class DocumentUserDto
{
    /// <summary>
    /// The identifier of the document.
    /// </summary>
    [JsonProperty("id")]
    public string? Id { get; set; }

    /// <summary>
    /// The type of the document.
    /// </summary>
    [JsonProperty("type")]
    public string? Type { get; set; }

    /// <summary>
    /// The description of the document.
    /// </summary>
    [JsonProperty("description")]
    public string? Description { get; set; }

    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) from which the document is/was valid.
    /// </summary>
    [JsonProperty("valid_from")]
    public long? ValidFrom { get; set; }

    /// <summary>
    /// Returns <code>true</code> if accepting this document is needed.
    /// </summary>
    [JsonProperty("requires_acceptance")]
    public bool? RequiresAcceptance { get; set; }

    /// <summary>
    /// Returns <code>true</code> if the document contains restricted information about a specific user account.
    /// </summary>
    [JsonProperty("account_owner")]
    public bool? AccountOwner { get; set; }

    /// <summary>
    /// The content type of the document.
    /// </summary>
    [JsonProperty("content_type")]
    public string? ContentType { get; set; }

    /// <summary>
    /// The filename of the document.
    /// </summary>
    [JsonProperty("filename")]
    public string? Filename { get; set; }

    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) on which the document has been created.
    /// </summary>
    [JsonProperty("created_at")]
    public long? CreatedAt { get; set; }

    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) on which the document has been last updated.
    /// </summary>
    [JsonProperty("updated_at")]
    public long? UpdatedAt { get; set; }

    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) on which the document has been accepted. Will be <code>null</code> if document has not been accepted yet.
    /// </summary>
    [JsonProperty("accept_at")]
    public long? AcceptAt { get; set; }

    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) on which the document has been deleted. Will be <code>null</code> if document is still available.
    /// </summary>
    [JsonProperty("deleted_at")]
    public long? DeletedAt { get; set; }

    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) on which the document has been downloaded. Will be <code>null</code> if the document has not been download yet.
    /// </summary>
    [JsonProperty("download_at")]
    public long? DownloadAt { get; set; }
}
