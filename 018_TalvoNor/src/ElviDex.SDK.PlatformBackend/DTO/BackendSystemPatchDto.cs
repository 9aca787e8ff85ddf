namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for updating a backend system. All properties are optional.
/// </summary>
public class BackendSystemPatchDto
{
    /// <summary>
    /// URL of the geometry backend.
    /// </summary>
    [JsonProperty("model_view_url")]
    public string ModelViewUrl { get; set; }

    /// <summary>
    /// Alias of the backend system.
    /// </summary>
    [JsonProperty("alias")]
    public string Alias { get; set; }

    /// <summary>
    /// Description of the backend system.
    /// </summary>
    [JsonProperty("description")]
    public string Description { get; set; }
}
