using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Defines the result of an export initiated by ElviDex.
/// </summary>
public class GeometryBackendExportResultDto
{
    /// <summary>
    /// Message. Defaults to string "0" on success.
    /// </summary>
    [JsonProperty("msg")]
    public string? Msg { get; set; }

    /// <summary>
    /// Error message. Defaults to null on success.
    /// </summary>
    [JsonProperty("err")]
    public string? Err { get; set; }

    /// <summary>
    /// Link to the file resulting from the export.
    /// </summary>
    [JsonProperty("href")]
    public string? Href { get; set; }
}
