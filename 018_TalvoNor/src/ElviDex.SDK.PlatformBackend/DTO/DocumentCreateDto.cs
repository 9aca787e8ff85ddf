namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for creating a document.
/// </summary>
public class DocumentCreateDto
{
    /// <summary>
    /// Type of the document.
    /// </summary>
    [JsonProperty("type")]
    public string Type { get; set; }

    /// <summary>
    /// Description of the document.
    /// </summary>
    [JsonProperty("description")]
    public string Description { get; set; }

    /// <summary>
    /// Time from which the document is valid (unix time).
    /// </summary>
    [JsonProperty("valid_from")]
    public long? ValidFrom { get; set; }

    /// <summary>
    /// Whether users must accept the document.
    /// </summary>
    [JsonProperty("requires_acceptance")]
    public bool? RequiresAcceptance { get; set; }

    /// <summary>
    /// Content type of the document file.
    /// </summary>
    [JsonProperty("content_type")]
    public string ContentType { get; set; }

    /// <summary>
    /// File name of the document.
    /// </summary>
    [JsonProperty("filename")]
    public string Filename { get; set; }
}
