namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;


/// <summary>
/// DTO for patching user information.
/// All properties are optional.
/// </summary>
public class UserPatchAdminDto : UserPatchDto
{
    /// <summary>
    /// Whether the user's account is active.
    /// Requires admin privileges and is only considered when patching another user than the current one.
    /// </summary>
    [JsonProperty("active")]
    public bool? Active { get; set; }
    
    /// <summary>
    /// List of roles to associate with the user.
    /// Requires admin privileges and is only considered when patching another user than the current one.
    /// Note, this list will replace the user's existing roles.
    /// </summary>
    [JsonProperty("roles")]
    public List<string>? Roles { get; set; }
    
    /// <summary>
    /// Identifier of user's linked account in Chargebee billing system.
    /// Only a Chargebee administrator user is allowed to set the Chargebee customer identifier of a user within the same organization.
    /// </summary>
    [JsonProperty("chargebee_customer_id")]
    public string? ChargebeeCustomerId { get; set; }
    
    /// <summary>
    /// Identifier of an organization to add the user to.
    /// Parameter is optional and should not be used withing the admin UI, where there`s already a dedicated API allowing for adding users or changing their organization roles.
    /// Only a ElviDex administrator user is permitted to add users of other organizations into a given organization
    /// </summary>
    [JsonProperty("organization_id")]
    public string? OrganizationId { get; set; }

    /// <summary>
    /// Organization role of the user within the specified organization.
    /// Parameter is optional and should not be used withing the admin UI, where there`s already a dedicated API allowing for adding users or changing their organization roles.
    /// </summary>
    [JsonProperty("organization_role")]
    public OrganizationRoleEnum? OrganizationRole { get; set; }

    /// <summary>
    /// Name of the team the user belongs to.
    /// Parameter is optional and should not be used withing the admin UI, where there`s already a dedicated API allowing for adding users or changing their organization roles.
    /// Only a ElviDex administrator user is permitted to change other users' teams.
    /// </summary>
    [JsonProperty("organization_team")]
    public string? OrganizationTeam { get; set; }
}
