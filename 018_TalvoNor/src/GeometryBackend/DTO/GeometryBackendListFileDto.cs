using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Defines a file stored in the session.
/// </summary>
public class GeometryBackendListFileDto
{
    /// <summary>
    /// ID of the file.
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; } = default!;

    /// <summary>
    /// ID of the parameter this file belongs to.
    /// </summary>
    [JsonProperty("parameterId")]
    public string? ParameterId { get; set; }

    /// <summary>
    /// Size of the file.
    /// </summary>
    [JsonProperty("size")]
    public int Size { get; set; }
}
