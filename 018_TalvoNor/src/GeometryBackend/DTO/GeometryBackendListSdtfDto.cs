using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Defines a proprietary ElviDex file stored in the session.
/// </summary>
public class GeometryBackendListSdtfDto
{
    /// <summary>
    /// ID of the file.
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; } = default!;

    /// <summary>
    /// Namespace of the file, e.g. 'sdGeometryData'
    /// </summary>
    [JsonProperty("namespace")]
    public string? Namespace { get; set; }

    /// <summary>
    /// Size of the file.
    /// </summary>
    [JsonProperty("size")]
    public int Size { get; set; }
}
