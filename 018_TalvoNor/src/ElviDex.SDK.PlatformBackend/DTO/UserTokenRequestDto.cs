namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for requesting a temporary JWT user token
/// </summary>
public class UserTokenRequestDto
{
    /// <summary>
    /// Timestamp (UTC, milliseconds) the token is valid from (inclusive).
    /// </summary>
    [JsonProperty("timestamp_from")]
    public long TimestampFrom { get; set; }
    
    /// <summary>
    /// Timestamp (UTC, milliseconds) the token is valid to (inclusive).
    /// </summary>
    [JsonProperty("timestamp_to")]
    public long TimestampTo { get; set; }
        
    /// <summary>
    /// Scopes required for the token to be valid for certain actions.
    /// </summary>
    [JsonProperty("scope")]
    public List<UserTokenScopeEnum> Scope { get; set; }
}
