namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for updating an API token. All properties are optional.
/// </summary>
public class ApiTokenPatchDto
{
    /// <summary>
    /// Description of the API token.
    /// </summary>
    [JsonProperty("description")]
    public string Description { get; set; }

    /// <summary>
    /// Whether the token is active.
    /// </summary>
    [JsonProperty("active")]
    public bool? Active { get; set; }
}
