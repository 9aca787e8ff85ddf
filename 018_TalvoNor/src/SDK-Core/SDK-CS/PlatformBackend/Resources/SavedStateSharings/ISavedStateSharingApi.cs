/*
 * Saved-state sharing API that grants and revokes policy aliases for a user on a saved state, one
 * or several at a time. It also lists and pages sharing relationships, groups them by user, and
 * copies relationships from one saved state to another. The generic query, query-body and filter
 * calls are inherited.
 */
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend
{
    public interface ISavedStateSharingApi : IQueryAction<SavedStateSharingDto, SavedStateSharingQueryEmbeddableFields, SavedStateSharingQuery>
    {
        Task<SavedStateSharingDto> ShareSavedStatePolicyWithUser(string savedStateId, string userId, PolicyAliasSavedStateEnum policyAlias);

        Task<IEnumerable<SavedStateSharingDto>> ShareSavedStatePoliciesWithUser(string saved_state_id, string user_id, IEnumerable<PolicyAliasSavedStateEnum> policy_aliases);

        Task<bool> RevokeSharedSavedStatePolicyFromUser(string savedStateId, string userId, PolicyAliasSavedStateEnum policyAlias);

        Task<bool> RevokeSavedStateSharingRelationship(string sharingId);

        Task<List<SavedStateSharingDto>> GetSavedStateSharingRelationShips(string savedStateId, string userId);

        /// <summary>
        /// These paging overloads default strictLimit to false, while the inherited Query methods
        /// default it to true.
        /// </summary>
        Task<QueryResponseDto<SavedStateSharingDto>> QuerySavedStateSharingRelationShipsBySavedState(string savedStateId, int limit = 10, bool strictLimit = false, string offset = null);

        Task<QueryResponseDto<SavedStateSharingDto>> QuerySavedStateSharingRelationShipsByUser(string userId, int limit = 10, bool strictLimit = false, string offset = null);

        Task<GetResponseDto<IEnumerable<SavedStateSharingGroupedByUserDto>>> GetGroupedByUser(string savedStateId);

        Task<CreateResponseDto<List<SavedStateSharingDto>>> CopySavedStateSharingRelationShips(string fromSavedStateId, string toSavedStateId);
    }
}
