/*
 * Holds the limit, offset, sorters, embeddable fields and filters of one query, which
 * BaseResourceApi.Query reads and sends. Its defaults of ten items, strict limit and empty lists
 * match the base Query overload's defaults. The Add methods tolerate a list that a caller has set
 * to null by creating a new one before appending.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using ElviDex.SDK.Util;
using System;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    public class QueryBody<TEmbeddable, TFilter> : IQueryBody<TEmbeddable, TFilter>
        where TEmbeddable : struct, IConvertible
        where TFilter : new()
    {
        public int Limit { get; set; } = 10;
        public bool StrictLimit { get; set; } = true;
        public string Offset { get; set; } = null;
        public List<ISorter> Sorters { get; set; } = new List<ISorter>();

        public void AddSorter(SorterType column, SortOrder order)
        {
            if (Sorters == null)
                Sorters = new List<ISorter>();
            Sorters.Add(new Sorter(column, order));
        }

        public void AddSorter(string column, SortOrder order)
        {
            if (Sorters == null)
                Sorters = new List<ISorter>();
            Sorters.Add(new Sorter(column, order));
        }

        public List<TEmbeddable> EmbeddableFields { get; set; } = new List<TEmbeddable>();

        public List<IFilterQueryCollection<TFilter>> Filters { get; set; } = new List<IFilterQueryCollection<TFilter>>();
        /// <summary>
        /// The caller's function receives a fresh Queriable&lt;TFilter&gt; to build on, and
        /// whatever collection it returns is stored as one filter; the function is called
        /// immediately, once.
        /// </summary>
        public void AddFilter(Func<Queriable<TFilter>, IFilterQueryCollection<TFilter>> expression)
        {
            if (Filters == null)
                Filters = new List<IFilterQueryCollection<TFilter>>();
            Filters.Add(expression(new Queriable<TFilter>()));
        }
    }
}
