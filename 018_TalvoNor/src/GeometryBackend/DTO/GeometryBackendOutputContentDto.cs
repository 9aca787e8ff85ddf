using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Provides geometry output content.
/// </summary>
public class GeometryBackendOutputContentDto
{
    /// <summary>
    /// URL to the content.
    /// </summary>
    [JsonProperty("href")]
    public string? Href { get; set; }

    /// <summary>
    /// Size of the content file.
    /// </summary>
    [JsonProperty("size")]
    public int Size { get; set; }

    /// <summary>
    /// Name of the content. By default "default". Use message "getexportlinks" to set more.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }

    /// <summary>
    /// List of transformation matrices.
    /// </summary>
    [JsonProperty("transformations")]
    public List<List<double>>? Transformations { get; set; }

    /// <summary>
    /// Format of the content.
    /// </summary>
    [JsonProperty("format")]
    public string? Format { get; set; }

    /// <summary>
    /// Data of the content.
    /// </summary>
    [JsonProperty("data")]
    public object? Data { get; set; }

    /// <summary>
    /// Content type of the content.
    /// </summary>
    [JsonProperty("contentType")]
    public string? ContentType { get; set; }
}
