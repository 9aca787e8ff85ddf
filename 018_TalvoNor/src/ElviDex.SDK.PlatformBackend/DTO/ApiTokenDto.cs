namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for API token information.
/// </summary>
public class ApiTokenDto
{
    /// <summary>
    /// The identifier of the API token.
    /// </summary>
    [JsonProperty("key_id")]
    public string KeyId { get; set; }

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
    /// The timestamp on which the API token becomes deactivated.
    /// </summary>
    [JsonProperty("valid_until")]
    public long? ValidUntil { get; set; }

    /// <summary>
    /// <code>true</code> if the API token is still active, <code>false</code> if deactivated.
    /// </summary>
    [JsonProperty("active")]
    public bool Active { get; set; }
}
