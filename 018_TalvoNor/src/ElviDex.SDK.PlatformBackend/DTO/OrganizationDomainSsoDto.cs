namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for organization domain SSO information.
/// </summary>
public class OrganizationDomainSsoDto
{
    /// <summary>
    /// The identifier of the organization where SSO is needed.
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; }
    
    /// <summary>
    /// The name of the organization.
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }
}
