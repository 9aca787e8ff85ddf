namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for creating an API token.
/// </summary>
public class ApiTokenCreateDto
{
    /// <summary>
    /// Scopes of the API token.
    /// </summary>
    [JsonProperty("scope")]
    public List<ApiTokenScopesEnum> Scope { get; set; }

    /// <summary>
    /// Description of the API token.
    /// </summary>
    [JsonProperty("description")]
    public string Description { get; set; }

    /// <summary>
    /// Time until which the token is valid (unix time).
    /// </summary>
    [JsonProperty("valid_until")]
    public long? ValidUntil { get; set; }
}
