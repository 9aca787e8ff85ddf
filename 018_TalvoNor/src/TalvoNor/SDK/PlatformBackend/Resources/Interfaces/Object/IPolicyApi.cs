using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// API for access policies.
/// </summary>
public interface IPolicyApi
{
  /// <summary>
  /// Retrieve a policy by ID or alias.
  ///
  /// To retrieve the lists of users the policy applies to, embed the user.
  /// </summary>
  /// <param name="id_or_alias">The ID or alias of the policy.</param>
  /// <typeparam name="TPerm">Permission type.</typeparam>
  /// <typeparam name="TPolicy">Policy type.</typeparam>
  /// <returns>The policy</returns>
  public Task<GetResponseDto<PolicyDto<TPerm, TPolicy>>> Get<TPerm, TPolicy>(string id_or_alias);

  /// <summary>
  /// Retrieve a policy by ID or alias.
  ///
  /// To retrieve the lists of users the policy applies to, embed the user.
  /// </summary>
  /// <param name="alias">The ID or alias of the policy.</param>
  /// <typeparam name="TPerm">Permission type.</typeparam>
  /// <typeparam name="TPolicy">Policy type.</typeparam>
  /// <returns>The policy</returns>
  public Task<GetResponseDto<PolicyDto<TPerm, TPolicy>>> Get<TPerm, TPolicy>(PolicyAliasModelEnum alias);

  /// <summary>
  /// Query policies.
  ///
  /// To retrieve the lists of users the policies apply to, embed the user.
  /// </summary>
  /// <param name="limit">Maximum number of items the returned data will have</param>
  /// <param name="strictLimit">Restricts number of returned documents to limit</param>
  /// <param name="offset">Continuation token for previous queries</param>
  /// <param name="sorters">Sort order(s) to be applied.</param>
  /// <param name="filters">Filter(s) to be applied.</param>
  /// <typeparam name="TPerm">Permission type.</typeparam>
  /// <typeparam name="TPolicy">Policy type.</typeparam>
  /// <returns>The policies</returns>
  public Task<QueryResponseDto<PolicyDto<TPerm, TPolicy>>> Query<TPerm, TPolicy>(
    int limit = 10,
    bool strictLimit = false,
    string? offset = null,
    IEnumerable<ISorter>? sorters = null,
    IEnumerable<IQueryCollection>? filters = null
    );

  /// <summary>
  /// Query policies.
  ///
  /// To retrieve the lists of users the policies apply to, embed the user.
  /// </summary>
  /// <param name="body">Query body</param>
  /// <typeparam name="TPerm">Permission type.</typeparam>
  /// <typeparam name="TPolicy">Policy type.</typeparam>
  /// <returns>The policies</returns>
  public Task<QueryResponseDto<PolicyDto<TPerm, TPolicy>>> Query<TPerm, TPolicy>(IQueryBody<PolicyQueryEmbeddableFields, PolicyQuery> body);
}
