namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for an organization with public details.
/// </summary>
public class OrganizationPublicDto : PolicyPermissionsDto<PolicyAliasOrganizationEnum, PermissionOrganizationEnum>
{
    /// <summary>
    /// The identifier of the organization.
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; }
    
    /// <summary>
    /// The name of the organization.
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }
    
    /// <summary>
    /// The slug of the organization.
    /// </summary>
    [JsonProperty("slug")]
    public string? Slug { get; set; }
    
    /// <summary>
    /// The URL to the avatar image of the organization.
    /// </summary>
    [JsonProperty("avatar_url")]
    public string? AvatarUrl { get; set; }
    
    /// <summary>
    /// The URL to the website of the organization.
    /// </summary>
    [JsonProperty("website")]
    public string? Website { get; set; }
    
    /// <summary>
    /// The description of the organization.
    /// </summary>
    [JsonProperty("description")]
    public string? Description { get; set; }
    
    /// <summary>
    /// The available features of the organization.
    /// </summary>
    [JsonProperty("Features")]
    public FeaturesDto Features { get; set; }
}
