using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    ///     API for interacting with <see cref="SavedStateSharingDto"/> entities.
    /// </summary>
    internal class SavedStateSharingApi : BaseResourceApi<SavedStateSharingDto, SavedStateSharingGetEmbeddableFields, SavedStateSharingQueryEmbeddableFields, SavedStateSharingQuery, SavedStateSharingCreateDto, object>,
        ISavedStateSharingApi,
        IQueryAction<SavedStateSharingDto, SavedStateSharingQueryEmbeddableFields, SavedStateSharingQuery>
    {
        public SavedStateSharingApi(PlatformHttpClient client) : base(client) { }
        protected override string ResourcePrefix() => "saved_state_sharing";
        /// <summary>
        ///     Shares a SavedState with a specific user while setting their policy.
        ///     An already existing sharing for the SavedState and user will be overridden.
        ///     If no other users are using the sharings then it don't get overridden.
        ///     <br /><br />
        ///     Args:
        ///     <br /><br />
        ///     - savedStateId:
        ///     The stable id of the SavedState that should be shared.
        ///     <br />
        ///     - userId:
        ///     userId The id of the {@link User} the SavedState should be shared with.
        ///     <br />
        ///     - policyAlias:
        ///     The policy to be given to the user.
        /// </summary>
        public async Task<SavedStateSharingDto> ShareSavedStatePolicyWithUser(string savedStateId, string userId, PolicyAliasSavedStateEnum policyAlias)
        {
            // do the request
            var body = new HttpTransmittableJson<SavedStateSharingCreateDto>(new SavedStateSharingCreateDto
            {
                SavedStateId = savedStateId,
                UserId = userId,
                PolicyAlias = policyAlias
            });
            return (await Client.GenericPlatformCreateRequest<SavedStateSharingDto, SavedStateSharingCreateDto>(
                MakeResourcePath(null), body, true)).Data;
        }

        /// <summary>
        ///     Shares a SavedState with a user by giving them multiple policies.
        ///     If many policies are given then a relationship is created for each policy.
        ///     Already existing relationships don't get overridden, no new relationships are added for them.
        /// </summary>
        public async Task<IEnumerable<SavedStateSharingDto>> ShareSavedStatePoliciesWithUser(
            string saved_state_id, string user_id, IEnumerable<PolicyAliasSavedStateEnum> policy_aliases)
        {
            // do the request
            var body = new HttpTransmittableJson<SavedStateSharingMultiplePoliciesCreateDto>(
                new SavedStateSharingMultiplePoliciesCreateDto
                {
                    SavedStateId = saved_state_id,
                    UserId = user_id,
                    PolicyAliases = policy_aliases.ToList()
                });
            // process all new sharing results
            var path = MakeResourcePath(null) + "/saved_state_sharing_multiple";
            return (await Client.GenericPlatformCreateRequest<IEnumerable<SavedStateSharingDto>, SavedStateSharingMultiplePoliciesCreateDto>(
                path, body, true)).Data;
        }

        /// <summary>
        ///     Revokes the given policy on the SavedState the user has had until now.
        ///     If no policy could be found at the moment, then nothing is done.
        /// </summary>
        public async Task<bool> RevokeSharedSavedStatePolicyFromUser(string savedStateId, string userId, PolicyAliasSavedStateEnum policyAlias)
        {
            var relationships = await GetSavedStateSharingRelationShips(savedStateId, userId);
            // get sharing relationship with the requested policy 
            var relationship = relationships.Where(r => r.PolicyAlias == policyAlias).FirstOrDefault();
            if (relationship == null)
            {
                return false;
            }
            // do call to delete sharing
            return await RevokeSavedStateSharingRelationship(relationship.SharingId);
        }

        /// <summary>
        ///     Revokes the sharing relationship identified by the sharing id.
        ///     If the relationship is not found at the moment, then nothing is done.
        /// </summary>
        /// <returns>
        ///     Returns true if the relationship was revoked.
        ///     Returns false if relationship was not found.
        /// </returns>
        public async Task<bool> RevokeSavedStateSharingRelationship(string sharingId)
        {
            // do call to delete sharing
            try
            {
                return (await Client.GenericPlatformDeleteRequest(MakeResourcePath(sharingId), true)).Success;
            }
            catch (PlatformBackendClientError e)
            {
                if (e.HttpResponseMessage.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    return false;
                }
                throw;
            }
        }

        /// <summary>
        ///     Returns a List of relationships between a SavedState and a User.
        ///     Only return a list if there are relationships in between.
        ///     If there are no relationships an empty list is returned.
        ///     Sharing relationships exist when there are different policies shared with the loaded user.
        /// </summary>
        public async Task<List<SavedStateSharingDto>> GetSavedStateSharingRelationShips(string savedStateId, string userId)
        {
            // do call
            return (await Client.GenericPlatformGetRequest<List<SavedStateSharingDto>>(
                MakeResourcePath($"saved_state/{savedStateId}/user/{userId}"), true)).Data;
        }

        /// <summary>
        ///     Query body arguments filtered by the Saved State id.
        ///
        ///     limit:              Maximum number of entities in the response.
        ///     strictLimit:        If set to true a missing limit is not replaced by a default value.
        ///     offset:             ID of the last received entity (for pagination).
        /// </summary>
        public async Task<QueryResponseDto<SavedStateSharingDto>> QuerySavedStateSharingRelationShipsBySavedState(
            string savedStateId,
            int limit = 10,
            bool strictLimit = false,
            string? offset = null)
        {
            // select the filtering params that should be used when making the request
            var body = Client.MakeGenericQueryDtoTransmittable<SavedStateQueryEmbeddableFields>(limit, strictLimit, offset, null, null, null);
            // do query for all saved states with that user sharing
            return await Client.GenericPlatformQueryRequest<SavedStateSharingDto>(MakeResourcePath($"saved_state/{savedStateId}/query"), body, true);
        }

        /// <summary>
        ///     Query body arguments filtered by the User id.
        ///
        ///     limit:              Maximum number of entities in the response.
        ///     strictLimit:        If set to true a missing limit is not replaced by a default value.
        ///     offset:             ID of the last received entity (for pagination).
        /// </summary>
        public async Task<QueryResponseDto<SavedStateSharingDto>> QuerySavedStateSharingRelationShipsByUser(
            string userId,
            int limit = 10,
            bool strictLimit = false,
            string? offset = null)
        {
            // select the filtering params that should be used when making the request
            var body = Client.MakeGenericQueryDtoTransmittable<SavedStateQueryEmbeddableFields>(limit, strictLimit, offset, null, null, null);
            // do query for all saved states with that user sharing
            return await Client.GenericPlatformQueryRequest<SavedStateSharingDto>(MakeResourcePath($"user/{userId}/query"), body, true);
        }

        /// <summary>
        ///     Returns a paginated list of saved states that have been shared with me.
        ///
        ///     Query Body Arguments.
        ///
        ///     limit:              Maximum number of entities in the response.
        ///     strictLimit:        If set to true a missing limit is not replaced by a default value.
        ///     offset:             ID of the last received entity (for pagination).
        ///     sorter:             Attribute and order by which the results are sorted.
        ///     filters:            Attributes and filters used to filter the results.
        /// </summary>
        public Task<QueryResponseDto<SavedStateSharingDto>> QuerySavedStateSharingRelationShips(
            int limit = 10,
            bool strictLimit = false,
            string? offset = null,
            ISorter? sorter = null,
            params IQueryCollection[] filters
        )
        {
            var body = Client.MakeGenericQueryDtoTransmittable<SavedStateQueryEmbeddableFields>(
                limit,
                strictLimit,
                offset,
                sorters: sorter != null ? new[] { sorter } : null,
                filters: filters
            );
            return Client.GenericPlatformQueryRequest<SavedStateSharingDto>(MakeResourcePath("query"), body, true);
        }

        /// <summary>
        ///     GetGroupedByUser method
        ///     Returns a list of all your Saved State to {@link User} Shares of the given Saved State.
        /// </summary>
        public Task<GetResponseDto<IEnumerable<SavedStateSharingGroupedByUserDto>>> GetGroupedByUser(string savedStateId)
        {
            return Client.GenericPlatformGetRequest<IEnumerable<SavedStateSharingGroupedByUserDto>>(MakeResourcePath($"saved_state/{savedStateId}/grouped_by_user"), true);
        }

        /// <summary>
        ///     Copies the SavedStateSharing relationships from one SavedState to another for all Users.
        /// </summary>
        public async Task<CreateResponseDto<List<SavedStateSharingDto>>> CopySavedStateSharingRelationShips(string fromSavedStateId, string toSavedStateId)
        {
            // do the request
            var body = new HttpTransmittableJson<SavedStateSharingCopyDto>(new SavedStateSharingCopyDto
            {
                SavedStateId = fromSavedStateId
            });
            return await Client.GenericPlatformCreateRequest<List<SavedStateSharingDto>, SavedStateSharingCopyDto>(
                MakeResourcePath($"saved_state/{toSavedStateId}/copy"), body, true);
        }
    }
}
