namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for an API token with it`s secret included.
/// </summary>
public class ApiTokenWithSecretDto : ApiTokenDto
{
    /// <summary>
    /// Secret of the token.
    /// </summary>
    [JsonProperty("key_secret")]
    public string KeySecret { get; set; }
}
