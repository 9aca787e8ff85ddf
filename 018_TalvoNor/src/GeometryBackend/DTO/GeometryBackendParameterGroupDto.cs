using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Describes a ElviDex parameter group.
/// </summary>
public class GeometryBackendParameterGroupDto
{
    /// <summary>
    /// ID of the group.
    /// </summary>
    [JsonProperty("id")]
    public string? Id { get; set; }

    /// <summary>
    /// Name of the group.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }
}
