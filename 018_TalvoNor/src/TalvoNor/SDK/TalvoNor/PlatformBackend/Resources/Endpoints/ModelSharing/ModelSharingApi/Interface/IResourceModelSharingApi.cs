using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// Model sharing API interface.
/// </summary>
public interface IModelSharingApi :
  IQueryAction<ModelSharingDto, ModelSharingQueryEmbeddableFields, ModelSharingQuery>
{
  /// <summary>
  /// Share a model policy with a user.
  ///
  /// The authenticated user needs to manage this type of policy in this model!
  /// </summary>
  /// <param name="modelId">The ID of the model to share.</param>
  /// <param name="userId">The ID of the receiving user.</param>
  /// <param name="policyAlias">Policy alias</param>
  /// <returns>the model sharing information</returns>
  public Task<ModelSharingDto> ShareModelPolicyWithUser(string modelId, string userId, PolicyAliasModelEnum policyAlias);

  /// <summary>
  /// Share model policies with a user.
  /// The authenticated user needs to manage this type of policies in this model!
  /// </summary>
  /// <param name="policy_aliases">policy aliases</param>
  public Task<IEnumerable<ModelSharingDto>> ShareModelPoliciesWithUser(string model_id, string user_id, IEnumerable<PolicyAliasModelEnum> policy_aliases);

  /// <summary>
  /// Revoke policy sharing from a model for a user.
  /// 
  /// The authenticated user needs to manage this policy in this model!
  /// </summary>
  /// <param name="modelId">The ID of the model of the policy.</param>
  /// <param name="userId">The ID of the recipient of the policy.</param>
  /// <param name="policyAlias">Policy alias</param>
  /// <returns>true if success</returns>
  public Task<bool> RevokeSharedModelPolicyFromUser(string modelId, string userId, PolicyAliasModelEnum policyAlias);

  /// <summary>
  /// Revoke model sharing
  /// </summary>
  /// <param name="sharingId">ID of model sharing relationship</param>
  /// <returns>true if success</returns>
  public Task<bool> RevokeModelSharingRelationship(string sharingId);

  /// <summary>
  /// Get model sharing relationships for userIds. If userId is null do not search in sharing contents
  /// Utility function to get a filtered model sharing relationship list
  /// </summary>
  /// <param name="modelId">the ID of the model</param>
  /// <param name="userId">the ID of the user (null allowed)</param>
  /// <returns>a filtered list of model sharing relationship</returns>
  public Task<List<ModelSharingDto>> GetModelSharingRelationShips(string modelId, string userId);

  /// <summary>
  /// Get all user sharing relations for a specific model.
  /// </summary>
  /// <param name="modelId">The ID of the model to get users for.</param>
  /// <param name="limit"> Maximum number of items the returned data will have</param>
  /// <param name="strictLimit">Restricts number of returned documents to limit</param>
  /// <param name="offset">Continuation token for previous queries</param>
  /// <returns>the list of sharing relations (may be empty)</returns>
  public Task<QueryResponseDto<ModelSharingDto>> QueryModelSharingRelationShipsByModel(string modelId, int limit = 10, bool strictLimit = false, string? offset = null);

  /// <summary>
  /// Get all user model sharing relations
  /// </summary>
  /// <param name="userId">The ID of the receiving user</param>
  /// <param name="limit"> Maximum number of items the returned data will have</param>
  /// <param name="strictLimit">Restricts number of returned documents to limit</param>
  /// <param name="offset">Continuation token for previous queries</param>
  /// <returns>the list of sharing relations (may be empty)</returns>
  public Task<QueryResponseDto<ModelSharingDto>> QueryModelSharingRelationShipsByUser(string userId, int limit = 10, bool strictLimit = false, string? offset = null);

  /// <summary>
  /// Get all model sharing relationships grouped by user.
  /// </summary>
  /// <param name="model_id">ID of the model</param>
  /// <returns>the list of sharing relations (may be empty)</returns>
  public Task<GetResponseDto<IEnumerable<ModelSharingGroupedByUserDto>>> GetGroupedByUser(string model_id);

  /// <summary>
  /// Copy model sharing relationships from one model to another
  /// </summary>
  public Task<CreateResponseDto<List<ModelSharingDto>>> CopyModelSharingRelationShips(string fromModelId, string toModelId);
}
