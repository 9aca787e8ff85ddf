using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    public interface IQueryAction<TResult, TEmbeddable, TFilter>
        where TEmbeddable : struct, System.IConvertible
        where TFilter: new()
    {
        /// <summary>
        /// Query a list of resources.
        /// </summary>
        /// <param name="limit">Limit result entries, defaults to 10</param>
        /// <param name="strict_limit">If true the returned list will
        ///   contain exactly the amount of entries specified with limit or until all entries are retrieved,
        ///   defaults to true</param>
        /// <param name="offset">Identifier of the resource to start with</param>
        /// <param name="filters">List of filters</param>
        /// <param name="sorters">List of sorters</param>
        /// <param name="embeddable_fields">List of options to extend the nested response information</param>
        Task<QueryResponseDto<TResult>> Query(int limit = 10, bool strict_limit = true, string offset = null, System.Collections.Generic.IEnumerable<IQueryCollection> filters = null,
            System.Collections.Generic.IEnumerable<ISorter> sorters = null,
            System.Collections.Generic.IEnumerable<TEmbeddable> embeddable_fields = null);

        /// <summary>
        /// Query a list of resources.
        /// Can be used to create a query body, perform the query, and reuse it to retrieve the next page.
        /// </summary>
        /// <param name="query">Query body to run</param>
        Task<QueryResponseDto<TResult>> Query(IQueryBody<TEmbeddable, TFilter> query);

        /// <summary>
        /// Query a list of resources.
        /// </summary>
        /// <param name="limit">Limit result entries, defaults to 10</param>
        /// <param name="strict_limit">If true the returned list will
        ///   contain exactly the amount of entries specified with limit or until all entries are retrieved,
        ///   defaults to true</param>
        /// <param name="offset">Identifier of the resource to start with</param>
        /// <param name="filters">List of filters</param>
        /// <param name="sorters">List of sorters</param>
        /// <param name="embeddable_fields">List of options to extend the nested response information</param>
        Task<QueryResponseDto<TResultLike>> Query<TResultLike>(int limit = 10, bool strict_limit = true, string offset = null, System.Collections.Generic.IEnumerable<IQueryCollection> filters = null,
          System.Collections.Generic.IEnumerable<ISorter> sorters = null,
          System.Collections.Generic.IEnumerable<TEmbeddable> embeddable_fields = null) where TResultLike : TResult;

        /// <summary>
        /// Query a list of resources.
        /// Can be used to create a query body, perform the query, and reuse it to retrieve the next page.
        /// </summary>
        /// <param name="query">Query body to run</param>
        Task<QueryResponseDto<TResultLike>> Query<TResultLike>(IQueryBody<TEmbeddable, TFilter> query)  where TResultLike : TResult;

        /// <summary>
        /// Creates a  query body object
        /// </summary>
        /// <param name="limit">Limit result entries, defaults to 10</param>
        /// <param name="strict_limit">If true the returned list will
        ///   contain exactly the amount of entries specified with limit or until all entries are retrieved,
        ///   defaults to true</param>
        /// <param name="offset">Identifier of the resource to start with</param>
        /// <param name="filters">List of filters</param>
        /// <param name="sorters">List of sorters</param>
        /// <param name="embeddable_fields">List of options to extend the nested response information</param>
        IQueryBody<TEmbeddable, TFilter> CreateQueryBody(int limit = 10, bool strict_limit = true, string offset = null, System.Collections.Generic.IEnumerable<IFilterQueryCollection<TFilter>> filters = null,
            System.Collections.Generic.IEnumerable<ISorter> sorters = null,
            System.Collections.Generic.IEnumerable<TEmbeddable> embeddable_fields = null);

        Queriable<TFilter> CreateQueryFilter();
    }
}
