namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for requesting backend-system tokens of an organization.
/// </summary>
public class OrganizationTokenRequestDto
{
    /// <summary>
    /// Start of the time range (unix time).
    /// </summary>
    [JsonProperty("timestamp_from")]
    public long TimestampFrom { get; set; }

    /// <summary>
    /// End of the time range (unix time).
    /// </summary>
    [JsonProperty("timestamp_to")]
    public long TimestampTo { get; set; }

    /// <summary>
    /// Scopes of the tokens.
    /// </summary>
    [JsonProperty("scope")]
    public List<OrganizationTokenScopeEnum> Scope { get; set; }
}
