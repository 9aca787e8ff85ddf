using System.Threading.Tasks;
using System.Collections.Generic;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// Organization API.
/// </summary>
public interface IOrganizationApi : 
  IGetAction<OrganizationPublicDto, OrganizationGetEmbeddableFields>,
  IQueryAction<OrganizationPublicDto, OrganizationQueryEmbeddableFields, OrganizationQuery>,
  IPatchAction<OrganizationPublicDto, OrganizationPatchAdministratorDto>,
  IDeleteAction
{
  /// <summary>
  /// Patch a member of an organization.
  /// </summary>
  /// <param name="id">organization id</param>
  /// <param name="user_id">user id of the member</param>
  /// <param name="data">data</param>
  public Task<PatchResponseDto<UserOrganizationMemberDto>> PatchMember(string id, string user_id, OrganizationPatchMemberDto data);

  /// <summary>
  /// Create new organization.
  /// </summary>
  /// <param name="data">data of the organization</param>
  public Task<CreateResponseDto<OrganizationOwnerDto>> Create(OrganizationCreateDto data);

  /// <summary>
  /// Invite user with receiver_id into organization
  /// </summary>
  /// <param name="organization_id">ID of organization</param>
  /// <param name="receiver_id">user id of receiver</param>
  public Task<CreateResponseDto<NotificationDto>> CreateOrganizationInvitation(string organization_id, string receiver_id);

  /// <summary>
  /// Sends a notification about deleting an invitation to the user with receiver_id in organization
  /// and delete the corresponding invitation by id.
  /// </summary>
  /// <param name="organization_id">ID of organization</param>
  /// <param name="receiver_id">user id of receiver</param>
  public Task<DeleteResponseDto> DeleteOrganizationInvitation(string organization_id, string receiver_id);

  /// <summary>
  /// Get all invitations of organization id
  /// </summary>
  /// <param name="organization_id">organization id</param>
  public Task<GetResponseDto<IEnumerable<NotificationDto>>> GetOrganizationInvitations(string organization_id);

  /// <summary>
  /// Accepts invitation to organization
  /// </summary>
  /// <param name="organization_id">ID of organization</param>
  public Task<PostResponseDto> AcceptOrganizationInvitation(string organization_id);

  /// <summary>
  /// Deny invitation to join an organization
  /// </summary>
  /// <param name="organization_id">ID of organization</param>
  public Task<PostResponseDto> DenyOrganizationInvitation(string organization_id);

  /// <summary>
  /// Invite user with email address into organization
  /// </summary>
  /// <param name="organization_id">ID of organization</param>
  /// <param name="email">Email of invitee</param>
  public Task<PostResponseDto> InvitationByEmail(string organization_id, string email);

  /// <summary>
  /// Identify SSO info for login given an email domain.
  /// </summary>
  /// <param name="domain">Email address or email domain.</param>
  public Task<GetResponseDto<OrganizationIdentifySSODto>> IdentifySSO(string domain);

  /// <summary>
  /// Generate JWT tokens for a list of organizations.
  /// </summary>
  /// <param name="organization_id">Target organization for which to create the JWT.</param>
  /// <param name="data">Array of organization_ids for which to create a JWT. If null use the list of organization_ids from the token.</param>
  public Task<CreateResponseDto<List<OrganizationTokenResponseDto>>> Token(string organization_id, OrganizationTokenRequestDto data);

  /// <summary>
  /// Query the users of an organization.
  /// </summary>
  /// <param name="organization_id">organization id</param>
  /// <param name="limit">Maximum number of items the returned data will have</param>
  /// <param name="strict_limit">Restricts number of returned documents to limit.</param>
  /// <param name="offset">Continuation token for previous queries. If supplied, the other parameters are ignored.</param>
  /// <param name="filters">Filters to be applied.</param>
  /// <param name="sorters">Sort order(s) to be applied.</param>
  /// <param name="embeddable_fields">Fields to be embedded.</param>
  public Task<QueryResponseDto<UserOrganizationMemberDto>> QueryUsers(
    string organization_id,
    int limit = 10,
    bool strict_limit = true,
    string? offset = null,
    IEnumerable<IQueryCollection>? filters = null,
    IEnumerable<ISorter>? sorters = null,
    IEnumerable<OrganizationUserQueryEmbeddableFields>? embeddable_fields = null);

  /// <summary>
  /// Query the users of an organization.
  /// </summary>
  /// <param name="organization_id">organization id</param>
  /// <param name="query">query with filters and sorters to be applied.</param>
  public Task<QueryResponseDto<UserOrganizationMemberDto>> QueryUsers(
    string organization_id,
    IQueryBody<OrganizationUserQueryEmbeddableFields, OrganizationUserQuery> query);
}
