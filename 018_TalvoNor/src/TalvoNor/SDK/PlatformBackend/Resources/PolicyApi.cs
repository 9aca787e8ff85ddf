/*
 * Serves policies through BaseResourceApi with object as its item, create and patch types. Each
 * typed method picks PolicyDto<TPerm, TPolicy> per call and forwards to a generic Get or Query
 * overload with that type.
 */
using System.Linq;
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.Client.Resources;

namespace ElviDex.SDK.PlatformBackend
{
  internal class PolicyApi : BaseResourceApi<object, PolicyGetEmbeddableFields,
    PolicyQueryEmbeddableFields, PolicyQuery, object, object>, IPolicyApi
  {


    public PolicyApi(PlatformHttpClient client) : base(client)
    {
    }

    protected override string ResourcePrefix()
    {
      return "policies";
    }
    public Task<GetResponseDto<PolicyDto<TPerm, TPolicy>>> Get<TPerm, TPolicy>(string id_or_alias)
    {
      return Get<PolicyDto<TPerm, TPolicy>>(id_or_alias);
    }
    /// <summary>
    /// This overload sends the enum member's name, taken from ToString, as the id-or-alias string.
    /// </summary>
    public Task<GetResponseDto<PolicyDto<TPerm, TPolicy>>> Get<TPerm, TPolicy>(PolicyAliasModelEnum alias)
    {
      return Get<PolicyDto<TPerm, TPolicy>>(alias.ToString());
    }
    public Task<QueryResponseDto<PolicyDto<TPerm, TPolicy>>> Query<TPerm, TPolicy>(int limit = 10, bool strictLimit = false, string offset = null, System.Collections.Generic.IEnumerable<ISorter> sorters = null, System.Collections.Generic.IEnumerable<IQueryCollection> filters = null)
    {
      // ToList copies sorters and filters into lists, and the null-conditional operator passes a
      // null argument on as null instead of throwing. Both are passed by name, so their order
      // differs from this method's parameters without harm. Defaults are a limit of 10 and no
      // strict limit.
      return Query<PolicyDto<TPerm, TPolicy>>(limit, strictLimit, offset, filters: filters?.ToList(), sorters: sorters?.ToList());
    }
    public Task<QueryResponseDto<PolicyDto<TPerm, TPolicy>>> Query<TPerm, TPolicy>(IQueryBody<PolicyQueryEmbeddableFields, PolicyQuery> body)
    {
      // This overload forwards a prebuilt query body unchanged, typed by
      // PolicyQueryEmbeddableFields and PolicyQuery.
      return Query<PolicyDto<TPerm, TPolicy>>(body);
    }
  }
}
