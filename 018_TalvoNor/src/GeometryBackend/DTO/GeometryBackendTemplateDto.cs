using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Describes a ElviDex json template.
/// </summary>
public class GeometryBackendTemplateDto
{
    /// <summary>
    /// Name of the template.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }

    /// <summary>
    /// Title of the template.
    /// </summary>
    [JsonProperty("title")]
    public string? Title { get; set; }

    /// <summary>
    /// Template data.
    /// </summary>
    [JsonProperty("data")]
    public object? Data { get; set; }
}
