/*
 * Reusable query description holding the limit, strict-limit flag, offset, sorters, embeddable
 * fields and filters. Sorters and filters can be set as whole lists or appended through the Add
 * methods.
 */
using System;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    public interface IQueryBody<TEmbeddable, TFilter>
        where TEmbeddable : struct, System.IConvertible
        where TFilter : new()
    {
        int Limit { get; set; }

        bool StrictLimit { get; set; }

        string Offset { get; set; }

        List<ISorter> Sorters { get; set; }


        void AddSorter(SorterType column, SortOrder order);

        void AddSorter(string column, SortOrder order);

        List<TEmbeddable> EmbeddableFields { get; set; }

        List<IFilterQueryCollection<TFilter>> Filters { get; set; }

        /// <summary>
        /// The callback receives a Queriable builder and returns the finished filter collection.
        /// </summary>
        void AddFilter(Func<Queriable<TFilter>, IFilterQueryCollection<TFilter>> expression);
    }
}
