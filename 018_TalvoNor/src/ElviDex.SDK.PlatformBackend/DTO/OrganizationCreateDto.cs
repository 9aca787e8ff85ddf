namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for creating a new organization.
/// </summary>
public class OrganizationCreateDto
{
    /// <summary>
    /// The name of the organization.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }
    
    /// <summary>
    /// The URL to the organization's avatar image.
    /// </summary>
    [JsonProperty("avatar")]
    public string? Avatar{ get; set; }
    
    /// <summary>
    /// The default visibility of models in the organization.
    /// Defaults to private.
    /// </summary>
    [JsonProperty("visibility")]
    public VisibilityEnum? Visibility { get; set; }
    
    /// <summary>
    /// Whether members can share models with people outside the organization.
    /// Defaults to false.
    /// </summary>
    [JsonProperty("allow_sharing")]
    public bool? AllowSharing { get; set; }
    
    /// <summary>
    /// Whether members can share public models with shareable links.
    /// Defaults to false.
    /// </summary>
    [JsonProperty("allow_link_sharing")]
    public bool? AllowLinkSharing { get; set; }
    
    /// <summary>
    /// Whether member emails are publicly visible.
    /// Defaults to false.
    /// </summary>
    [JsonProperty("allow_expose_email")]
    public bool? AllowExposeEmail { get; set; }
    
    /// <summary>
    /// The organization's website URL.
    /// </summary>
    [JsonProperty("website")]
    public string? Website { get; set; }
    
    /// <summary>
    /// A description of the organization.
    /// </summary>
    [JsonProperty("description")]
    public string? Description { get; set; }
    
    /// <summary>
    /// Whether to enable the credit consumption limit.
    /// </summary>
    [JsonProperty("limit_credit_consumption")]
    public bool LimitCreditConsumption { get; set; }
}
