namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for updating an organization by its administrator. All properties are optional.
/// </summary>
public class OrganizationPatchAdministratorDto
{
    /// <summary>
    /// Name of the organization.
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }

    /// <summary>
    /// Description of the organization.
    /// </summary>
    [JsonProperty("description")]
    public string Description { get; set; }

    /// <summary>
    /// Website of the organization.
    /// </summary>
    [JsonProperty("website")]
    public string Website { get; set; }

    /// <summary>
    /// Visibility of the organization.
    /// </summary>
    [JsonProperty("visibility")]
    public VisibilityEnum? Visibility { get; set; }

    /// <summary>
    /// Whether members may share models.
    /// </summary>
    [JsonProperty("allow_sharing")]
    public bool? AllowSharing { get; set; }

    /// <summary>
    /// Whether models may be shared by link.
    /// </summary>
    [JsonProperty("allow_link_sharing")]
    public bool? AllowLinkSharing { get; set; }

    /// <summary>
    /// Whether member e-mails are shown to other members.
    /// </summary>
    [JsonProperty("allow_expose_email")]
    public bool? AllowExposeEmail { get; set; }
}
