namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for requesting a JWT backend system token
/// </summary>
public class BackendSystemTokenRequestDto
{
    /// <summary>
    /// The identifier of the subject of the token.
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; }
    
    /// <summary>
    /// The scopes to request.
    /// </summary>
    [JsonProperty("scopes")]
    public List<string> Scopes { get; set; }
}
