using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;


namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    ///     API for interacting with <see cref="ModelSharingDto"/> entities.
    /// </summary>
    internal class ModelSharingApi : BaseResourceApi<ModelSharingDto, ModelSharingGetEmbeddableFields, ModelSharingQueryEmbeddableFields, ModelSharingQuery, ModelSharingCreateDto, ModelSharingCreateDto>,
        IModelSharingApi,
        IQueryAction<ModelSharingDto, ModelSharingQueryEmbeddableFields, ModelSharingQuery>
    {
        public ModelSharingApi(PlatformHttpClient client) : base(client) { }
        protected override string ResourcePrefix() => "model_sharing";
        /// <summary>
        ///     Shares a model with a specific user while setting their policy.
        ///     An already existing sharing for the Model and user will be overridden.
        ///     If no other users are using the sharings then it don't get overridden.
        ///     <br /><br />
        ///     Args:
        ///     <br /><br />
        ///     - modelId:
        ///     The stable id of the Model that should be shared.
        ///     <br />
        ///     - userId:
        ///     The id of the {@link User} the Model should be shared with.
        ///     <br />
        ///     - policyAlias:
        ///     The policy to be given to the user.
        /// </summary>
        public async Task<ModelSharingDto> ShareModelPolicyWithUser(string modelId, string userId, PolicyAliasModelEnum policyAlias)
        {
            // do the request
            var body = new HttpTransmittableJson<ModelSharingCreateDto>(new ModelSharingCreateDto
            {
                ModelId = modelId,
                UserId = userId,
                PolicyAlias = policyAlias
            });
            return (await Client.GenericPlatformCreateRequest<ModelSharingDto, ModelSharingCreateDto>(
                MakeResourcePath(null), body, true)).Data;
        }

        /// <summary>
        ///     Shares a model with a user by giving them multiple policies.
        ///     If many policies are given then a relationship is created for each policy.
        ///     Already existing relationships don't get overridden, no new relationship is added for them.
        /// </summary>
        public async Task<IEnumerable<ModelSharingDto>> ShareModelPoliciesWithUser(
            string modelId, string userId, IEnumerable<PolicyAliasModelEnum> policy_aliases)
        {
            // do the request
            var body = new HttpTransmittableJson<ModelSharingMuliplePoliciesCreateDto>(
                new ModelSharingMuliplePoliciesCreateDto
                {
                    ModelId = modelId,
                    UserId = userId,
                    PolicyAliases = policy_aliases.ToList()
                });
            var path = MakeResourcePath(null) + $"/model_sharing_multiple";
            // process all new sharing results
            return (await Client.GenericPlatformCreateRequest<List<ModelSharingDto>, ModelSharingMuliplePoliciesCreateDto>(
                path, body, true)).Data;
        }

        /// <summary>
        ///     Revokes the given policy on the Model the user has had until now.
        ///     If no policy could be found at the moment, then nothing is done.
        /// </summary>
        public async Task<bool> RevokeSharedModelPolicyFromUser(string modelId, string userId, PolicyAliasModelEnum policyAlias)
        {
            // get sharing relationship with the requested policy 
            var relationships = await GetModelSharingRelationShips(modelId, userId);
            var relationship = relationships.Where(r => r.PolicyAlias == policyAlias).FirstOrDefault();
            if (relationship == null)
            {
                return false;
            }
            // do call to delete sharing
            return await RevokeModelSharingRelationship(relationship.SharingId);
        }

        /// <summary>
        ///     Revokes the sharing relationship identified by the sharing id.
        ///     If the relationship is not found at the moment, then nothing is done.
        /// </summary>
        /// <returns>
        ///     Returns true if the relationships was revoked.
        ///     Returns false if relationship was not found.
        /// </returns>
        public async Task<bool> RevokeModelSharingRelationship(string sharingId)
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
        ///     Returns a List of relationships between a Model and a User.
        ///     Only return a list if there are relationships in between.
        ///     If there are no relationships an empty list is returned.
        ///     Sharing relationships exist when there are different policies shared with the loaded user.
        /// </summary>
        public async Task<List<ModelSharingDto>> GetModelSharingRelationShips(string modelId, string userId)
        {
            // do call
            return (await Client.GenericPlatformGetRequest<List<ModelSharingDto>>(
                MakeResourcePath($"model/{modelId}/user/{userId}"), true)).Data;
        }

        /// <summary>
        ///     Query body arguments filtered by the model id.
        ///
        ///     limit:              Maximum number of entities in the response.
        ///     strictLimit:        If set to true a missing limit is not replaced by a default value.
        ///     offset:             ID of the last received entity (for pagination).
        /// </summary>
        public async Task<QueryResponseDto<ModelSharingDto>> QueryModelSharingRelationShipsByModel(
            string modelId,
            int limit = 10,
            bool strictLimit = false,
            string? offset = null)
        {
            // select the filtering params that should be used when making the request
            var body = Client.MakeGenericQueryDtoTransmittable<ModelQueryEmbeddableFields>(limit, strictLimit, offset, null, null, null);
            // do query for all models with that user sharing
            return await Client.GenericPlatformQueryRequest<ModelSharingDto>(MakeResourcePath($"model/{modelId}/query"), body, true);
        }

        /// <summary>
        ///     Query body arguments filtered by the User id.
        ///
        ///     limit:              Maximum number of entities in the response.
        ///     strictLimit:        If set to true a missing limit is not replaced by a default value.
        ///     offset:             ID of the last received entity (for pagination).
        /// </summary>
        public async Task<QueryResponseDto<ModelSharingDto>> QueryModelSharingRelationShipsByUser(
            string userId,
            int limit = 10,
            bool strictLimit = false,
            string? offset = null)
        {
            // select the filtering params that should be used when making the request
            var body = Client.MakeGenericQueryDtoTransmittable<ModelQueryEmbeddableFields>(limit, strictLimit, offset, null, null, null);
            // do query for all models with that user sharing
            return await Client.GenericPlatformQueryRequest<ModelSharingDto>(MakeResourcePath($"user/{userId}/query"), body, true);
        }

        /// <summary>
        ///     GetGroupedByUser method
        ///     Returns a list of all your Model to User Shares of the given Model.
        /// </summary>
        public Task<GetResponseDto<IEnumerable<ModelSharingGroupedByUserDto>>> GetGroupedByUser(string model_id)
        {
            return Client.GenericPlatformGetRequest<IEnumerable<ModelSharingGroupedByUserDto>>(MakeResourcePath($"model/{model_id}/grouped_by_user"), true);
        }

        /// <summary>
        ///     Copies the ModelSharing relationships from one model to another for all Users.
        /// </summary>
        public async Task<CreateResponseDto<List<ModelSharingDto>>> CopyModelSharingRelationShips(string fromModelId, string toModelId)
        {
            // do the request
            var body = new HttpTransmittableJson<ModelSharingCopyDto>(new ModelSharingCopyDto
            {
                ModelId = fromModelId
            });
            return await Client.GenericPlatformCreateRequest<List<ModelSharingDto>, ModelSharingCopyDto>(
                MakeResourcePath($"model/{toModelId}/copy"), body, true);
        }
    }
}
