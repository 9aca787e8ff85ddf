namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for updating a member of an organization.
/// </summary>
public class OrganizationPatchMemberDto
{
    /// <summary>
    /// Role of the member.
    /// </summary>
    [JsonProperty("role")]
    public OrganizationRoleEnum? Role { get; set; }
}
