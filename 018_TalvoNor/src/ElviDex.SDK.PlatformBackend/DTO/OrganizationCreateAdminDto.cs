namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for creating a new organization with admin privileges.
/// </summary>
public class OrganizationCreateAdminDto : OrganizationCreateDto
{
    /// <summary>
    /// Primary domain associated with the organization.
    /// </summary>
    [JsonProperty("domain")]
    public string? Domain { get; set; }
    
    /// <summary>
    /// All domains associated with the organization.
    /// </summary>
    [JsonProperty("domains")]
    public List<string>? Domains { get; set; }
}
