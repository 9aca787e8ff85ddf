using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO.Response;

/// <summary>
/// Defines the detailed system status.
/// </summary>
public class GeometryBackendSystemDto
{
    /// <summary>
    /// Minions.
    /// </summary>
    [JsonProperty("minions")]
    public GeometryBackendSystemMinionsDto? Minions { get; set; }

    /// <summary>
    /// Workers.
    /// </summary>
    [JsonProperty("workers")]
    public GeometryBackendSystemWorkersDto? Workers { get; set; }
}
