using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Provides the geometry output chunk.
/// </summary>
public class GeometryBackendOutputChunkDto
{
    /// <summary>
    /// ID of the output chunk.
    /// </summary>
    [JsonProperty("id")]
    public string? Id { get; set; }

    /// <summary>
    /// Name of the output chunk.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }

    /// <summary>
    /// Type hint.
    /// </summary>
    [JsonProperty("typeHint")]
    public OutputChunkTypehintEnum TypeHint { get; set; }

    /// <summary>
    /// Tooltip.
    /// </summary>
    [JsonProperty("tooltip")]
    public string? Tooltip { get; set; }

    /// <summary>
    /// Visibility.
    /// </summary>
    [JsonProperty("hidden")]
    public bool Hidden { get; set; }

    /// <summary>
    /// Display name.
    /// </summary>
    [JsonProperty("displayname")]
    public string? DisplayName { get; set; }
}
