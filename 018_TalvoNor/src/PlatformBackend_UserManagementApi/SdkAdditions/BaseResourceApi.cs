/*
 * Implements get, query, create, patch and delete for one REST resource collection over
 * PlatformHttpClient, so a subclass supplies only its path prefix and DTO types. Every call builds
 * a path from ResourcePrefix through MakeResourcePath and passes it, with any JSON body, to the
 * matching generic request method on the client. The non-generic methods forward to generic
 * overloads whose type parameters must derive from the class's own, so a caller can ask for a
 * richer result type. A body from CreateQueryBody is flattened back into the same arguments the
 * parameter-list Query takes.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// TGetEmbeddable and TQueryEmbeddable must be value types implementing IConvertible, which
    /// enums satisfy; TQueryFilterable needs a parameterless constructor because QueryBody demands
    /// one.
    /// </summary>
    internal abstract class BaseResourceApi<TResource, 
            TGetEmbeddable, 
            TQueryEmbeddable, 
            TQueryFilterable,
            TCreateResourceParam, 
            TPatchResourceParam>
        : IGetAction<TResource, TGetEmbeddable>
        , IQueryAction<TResource, TQueryEmbeddable, TQueryFilterable>
        , ICreateAction<TResource, TCreateResourceParam>
        , IPatchAction<TResource, TPatchResourceParam>
        , IDeleteAction
        where TGetEmbeddable : struct, IConvertible
        where TQueryEmbeddable : struct, IConvertible
        where TQueryFilterable : new()
    {
        /// <summary>
        /// First segment of every request path, such as "domains"; a null return yields an empty
        /// path only when no postfix is given.
        /// </summary>
        abstract protected string ResourcePrefix();

        public BaseResourceApi(PlatformHttpClient client)
        {
            Client = client;
        }
        
        /// <summary>
        /// Set once by the constructor and shared by every request this instance makes.
        /// </summary>
        protected PlatformHttpClient Client { get; private set; }

        /// ------------------------------------------------------------------------
        protected string MakeResourcePath(string postfix = null)
        {
            // With prefix "apitokens" and postfix "abc" the result is "apitokens/abc"; a null or
            // empty postfix yields the bare prefix, which is how Create targets the collection
            // itself.
            if (!String.IsNullOrEmpty(postfix))
                return ResourcePrefix() + "/" + postfix;
            else
                return ResourcePrefix() ?? "";
        }

        /// ------------------------------------------------------------------------
        public virtual Task<DTO.GetResponseDto<TResource>> Get(string id, params TGetEmbeddable[] embeddable_fields)
        {
            return Get<TResource>(id, embeddable_fields);
        }

        public Task<DTO.GetResponseDto<TResultLike>> Get<TResultLike>(string id, params TGetEmbeddable[] embeddable_fields) where TResultLike : TResource
        {
            // The client turns the requested fields into a query string; when it is empty no "?"
            // is appended, so the path stays e.g. "domains/42".
            var query = Client.GetQueryStringForEmbeddableProperties(embeddable_fields);
            query = String.IsNullOrEmpty(query) ? "" : "?" + query;

            return Client.GenericPlatformGetRequest<TResultLike>(MakeResourcePath(id) + query);
        }

        /// ------------------------------------------------------------------------
        public virtual Task<DTO.QueryResponseDto<TResource>> Query(
            int limit = 10, 
            bool strict_limit = true,
            string offset = null,
            IEnumerable<IQueryCollection> filters = null,
            IEnumerable<ISorter> sorters = null,
            IEnumerable<TQueryEmbeddable> embeddable_fields = null)
        {
            return Query<TResource>(limit, strict_limit, offset, filters, sorters, embeddable_fields);
        }

        public virtual Task<DTO.QueryResponseDto<TResource>> Query(IQueryBody<TQueryEmbeddable, TQueryFilterable> query)
        {
            return Query<TResource>(query);
        }

        /// <summary>
        /// Defaults mirror QueryBody's defaults: ten items, strict limit, no offset.
        /// </summary>
        public virtual Task<DTO.QueryResponseDto<TResourceLike>> Query<TResourceLike>(
            int limit = 10,
            bool strict_limit = true,
            string offset = null,
            IEnumerable<IQueryCollection> filters = null,
            IEnumerable<ISorter> sorters = null,
            IEnumerable<TQueryEmbeddable> embeddable_fields = null)
            where TResourceLike : TResource
        {
            // Filters, sorters and embeddable fields are packed by the client into one
            // transmittable body, sent to "<prefix>/query".
            var dto = Client.MakeGenericQueryDtoTransmittable(limit, strict_limit, offset, embeddable_fields, sorters, filters);

            string url_path = MakeResourcePath("query");
            return Client.GenericPlatformQueryRequest<TResourceLike>(url_path, dto);
        }

        public virtual Task<DTO.QueryResponseDto<TResourceLike>> Query<TResourceLike>(IQueryBody<TQueryEmbeddable, TQueryFilterable> query) where TResourceLike : TResource
        {
            // A null body falls back to every default of the parameter-list overload instead of
            // dereferencing it.
            if (query == null)
                return Query<TResourceLike>();

            return Query<TResourceLike>(query.Limit, query.StrictLimit, query.Offset, query.Filters, query.Sorters, query.EmbeddableFields);
        }

        /// ------------------------------------------------------------------------
        public virtual Task<DTO.CreateResponseDto<TResource>> Create(TCreateResourceParam data)
        {
            return Create<TResource, TCreateResourceParam>(data);
        }

        public virtual Task<DTO.CreateResponseDto<TResourceLike>> Create<TResourceLike, TCreateResourceParamLike>(TCreateResourceParamLike data) where TResourceLike : TResource where TCreateResourceParamLike : TCreateResourceParam
        {
            // The body is wrapped as JSON and posted to the bare prefix, with no id segment.
            return Client.GenericPlatformCreateRequest<TResourceLike, TCreateResourceParamLike>(MakeResourcePath(null), new HttpTransmittableJson<TCreateResourceParamLike>(data));
        }

        /// <summary>
        /// Builds a body a caller can extend with AddFilter and AddSorter before passing it to
        /// Query.
        /// </summary>
        public IQueryBody<TQueryEmbeddable, TQueryFilterable> CreateQueryBody(
            int limit = 10,
            bool strict_limit = true,
            string offset = null,
            IEnumerable<IFilterQueryCollection<TQueryFilterable>> filters = null,
            IEnumerable<ISorter> sorters = null,
            IEnumerable<TQueryEmbeddable> embeddable_fields = null)
        {
            // Each sequence is copied with ToList, so later changes to the caller's sequence do
            // not reach the body; a null sequence becomes an empty list.
            return new QueryBody<TQueryEmbeddable, TQueryFilterable>
            {
                Limit = limit,
                StrictLimit = strict_limit,
                Offset = offset,
                Filters = filters?.ToList() ?? new List<IFilterQueryCollection<TQueryFilterable>>(),
                Sorters = sorters?.ToList() ?? new List<ISorter>(),
                EmbeddableFields = embeddable_fields?.ToList() ?? new List<TQueryEmbeddable>(),
            };
        }


        /// <summary>
        /// Returns a fresh, empty filter builder for this resource's filter type.
        /// </summary>
        public Queriable<TQueryFilterable> CreateQueryFilter()
        {
            return new Queriable<TQueryFilterable>();
        }

        /// ------------------------------------------------------------------------
        public virtual Task<DTO.PatchResponseDto<TResource>> Patch(string id, TPatchResourceParam data)
        {
            return Patch<TResource, TPatchResourceParam>(id, data);
        }

        public Task<DTO.PatchResponseDto<TResultLike>> Patch<TResultLike, TPatchResourceParamLike>(string id, TPatchResourceParamLike data) where TResultLike : TResource where TPatchResourceParamLike : TPatchResourceParam
        {
            // The patch body goes to "<prefix>/<id>"; the result type may be any subtype of
            // TResource.
            return Client.GenericPlatformPatchRequest<TResultLike, TPatchResourceParamLike>(MakeResourcePath(id), new HttpTransmittableJson<TPatchResourceParamLike>(data));
        }

        /// ------------------------------------------------------------------------
        public virtual Task<DTO.DeleteResponseDto> Delete(string id)
        {
            // An empty or null id makes the path the bare prefix, so the request targets the
            // collection rather than one item.
            return Client.GenericPlatformDeleteRequest(MakeResourcePath(id));
        }
    }
}
