/*
 * Wraps the organization endpoints: each method builds a relative path with MakeResourcePath,
 * wraps any payload as JSON or an empty body, and returns the unawaited task of a generic
 * PlatformHttpClient request. Beyond the actions declared through its interfaces, it adds member
 * patching, creation typed to the owner view, invitations, SSO lookup, tokens and member queries.
 * The body-based QueryUsers overload unpacks into the parameter-based one.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Specialized;
using System.Web;


namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    ///     API for interacting with <see cref="OrganizationDto"/> entities.
    /// </summary>
    internal class OrganizationApi : BaseResourceApi<OrganizationPublicDto, OrganizationGetEmbeddableFields, OrganizationQueryEmbeddableFields, OrganizationQuery, OrganizationCreateDto, OrganizationPatchAdministratorDto>,
        IOrganizationApi,
        IGetAction<OrganizationPublicDto, OrganizationGetEmbeddableFields>,
        IQueryAction<OrganizationPublicDto, OrganizationQueryEmbeddableFields, OrganizationQuery>,
        IPatchAction<OrganizationPublicDto, OrganizationPatchAdministratorDto>,
        IDeleteAction
    {
        /// <summary>
        /// The client goes to the base class, and the Client used by the methods below is reached
        /// through it.
        /// </summary>
        public OrganizationApi(PlatformHttpClient client) : base(client) { }
        /// <summary>
        /// Resource name handed to the base class; every path below is passed to MakeResourcePath
        /// as a relative part such as "{id}/user/{user_id}".
        /// </summary>
        protected override string ResourcePrefix() => "organizations";
        /// <summary>
        ///     Patch member of organization
        /// </summary>
        public Task<PatchResponseDto<UserOrganizationMemberDto>> PatchMember(
            string id, string user_id, OrganizationPatchMemberDto data
        )
        {
            // id names the organization and user_id the member within it; the patch is sent as
            // JSON and the reply is read as the member view, not as an organization.
            return Client.GenericPlatformPatchRequest<UserOrganizationMemberDto, OrganizationPatchMemberDto>(
                MakeResourcePath($"{id}/user/{user_id}"),
                new HttpTransmittableJson<OrganizationPatchMemberDto>(data),
                true
            );
        }

        /// <summary>
        ///     Create organization
        /// </summary>
        Task<CreateResponseDto<OrganizationOwnerDto>> IOrganizationApi.Create(OrganizationCreateDto data)
        {
            // Explicit interface implementation, reachable only through an IOrganizationApi
            // reference; it reuses the base Create but asks for OrganizationOwnerDto back instead
            // of the class's OrganizationPublicDto.
            return base.Create<OrganizationOwnerDto, OrganizationCreateDto>(data);
        }

        /// <summary>
        ///     Invite a user to the organization by email
        /// </summary>
        public Task<PostResponseDto> InvitationByEmail(string organization_id, string email)
        {
            // No DTO exists for this body, so a one-key dictionary serializes to a JSON object
            // whose only field is email.
            IHttpTransmittable<object> body = new HttpTransmittableJson<object>(
                new Dictionary<string, string> { ["email"] = email }
            );
            // The reply carries no typed data, only the generic post result.
            return Client.GenericPlatformPostRequest(MakeResourcePath($"{organization_id}/invitation_by_email"), body, true);
        }

        /// <summary>
        ///     Create invitation to organization
        /// </summary>
        public Task<CreateResponseDto<NotificationDto>> CreateOrganizationInvitation(string organization_id, string receiver_id)
        {
            // Organization and receiver travel only in the path, so the body is empty; the created
            // invitation comes back as a NotificationDto.
            return Client.GenericPlatformCreateRequest<NotificationDto, object>(
                MakeResourcePath($"{organization_id}/invitation/{receiver_id}"),
                new HttpTransmittableEmpty(),
                true
            );
        }

        /// <summary>
        ///     Delete invitation to organization
        /// </summary>
        public Task<DeleteResponseDto> DeleteOrganizationInvitation(string organization_id, string receiver_id)
        {
            // Uses the same path as the creation above, so an invitation is removed by the same
            // organization and receiver pair.
            return Client.GenericPlatformDeleteRequest(MakeResourcePath($"{organization_id}/invitation/{receiver_id}"), true);
        }

        /// <summary>
        ///     Get invitations of organization
        /// </summary>
        public Task<GetResponseDto<IEnumerable<NotificationDto>>> GetOrganizationInvitations(string organization_id)
        {
            // Lists one organization's invitations as notifications, the same type the creation
            // call returns.
            return Client.GenericPlatformGetRequest<IEnumerable<NotificationDto>>(MakeResourcePath($"{organization_id}/invitation"), true);
        }

        /// <summary>
        ///     Accept invitation to organization
        /// </summary>
        public Task<PostResponseDto> AcceptOrganizationInvitation(string organization_id)
        {
            // Only the organization is named here; no receiver is passed, so the caller cannot
            // choose whose invitation is accepted.
            return Client.GenericPlatformPostRequest(MakeResourcePath($"{organization_id}/invitation_accept"), true);
        }

        /// <summary>
        ///     Deny invitation to organization
        /// </summary>
        public Task<PostResponseDto> DenyOrganizationInvitation(string organization_id)
        {
            // Works like the accept call with the same path shape, but ends in invitation_deny.
            return Client.GenericPlatformPostRequest(MakeResourcePath($"{organization_id}/invitation_deny"), true);
        }

        /// <summary>
        ///     Identify single sign-on of organization
        /// </summary>
        public Task<GetResponseDto<OrganizationIdentifySSODto>> IdentifySSO(string domain)
        {
            // An empty collection is used so that its ToString yields a URL-encoded query string,
            // turning a value "a b" into "identify_sso?email=a+b".
            NameValueCollection queryParams = HttpUtility.ParseQueryString(string.Empty);
            // The domain argument is sent under the key email.
            queryParams.Add("email", domain);
            var pathUrl = $"identify_sso?{queryParams}";
            return Client.GenericPlatformGetRequest<OrganizationIdentifySSODto>(MakeResourcePath(pathUrl), true);
        }

        /// <summary>
        ///     Create token for organization
        /// </summary>
        public Task<CreateResponseDto<List<OrganizationTokenResponseDto>>> Token(string organization_id, OrganizationTokenRequestDto data)
        {
            // Posts the token request as JSON under the organization's path; the reply is a list
            // of token results, not a single one.
            return Client.GenericPlatformCreateRequest<List<OrganizationTokenResponseDto>, OrganizationTokenRequestDto>(
                MakeResourcePath($"{organization_id}/token"),
                new HttpTransmittableJson<OrganizationTokenRequestDto>(data),
                true
            );
        }

        /// <summary>
        ///     Query members of organization
        /// </summary>
        public Task<QueryResponseDto<UserOrganizationMemberDto>> QueryUsers(
            string organization_id,
            int limit = 10,
            bool strict_limit = true,
            string? offset = null,
            IEnumerable<IQueryCollection>? filters = null,
            IEnumerable<ISorter>? sorters = null,
            IEnumerable<OrganizationUserQueryEmbeddableFields>? embeddable_fields = null
        )
        {
            // strict_limit defaults to true here, while the sharing queries default it to false;
            // each of the three optional collections may be null.
            var body = Client.MakeGenericQueryDtoTransmittable<OrganizationUserQueryEmbeddableFields>(
                limit,
                strict_limit,
                offset,
                embeddable_fields,
                sorters,
                filters
            );
            // The member query goes to the organization's user/query sub-path with the body built
            // above.
            var pathUrl = MakeResourcePath($"{organization_id}/user/query");
            return Client.GenericPlatformQueryRequest<UserOrganizationMemberDto>(pathUrl, body, true);
        }

        /// <summary>
        ///     Query members of organization
        /// </summary>
        public Task<QueryResponseDto<UserOrganizationMemberDto>> QueryUsers(
            string organization_id, 
            IQueryBody<OrganizationUserQueryEmbeddableFields, OrganizationUserQuery>? query
        )
        {
            // A null query falls back to every default of the other overload: limit 10 and strict
            // limit true, with no offset, filters, sorters or embeddable fields. Otherwise each
            // property is passed across.
            return query == null
                ? QueryUsers(organization_id)
                : QueryUsers(
                    organization_id,
                    query.Limit,
                    query.StrictLimit,
                    query.Offset,
                    query.Filters,
                    query.Sorters,
                    query.EmbeddableFields
                );
        }
    }
}
