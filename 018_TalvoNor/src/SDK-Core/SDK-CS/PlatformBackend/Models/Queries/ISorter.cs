/*
 * Sort columns and directions, plus a sorter that exposes property and order as strings and can be
 * compared for equality.
 */
using System;

namespace ElviDex.SDK.PlatformBackend
{
    public enum SorterType
    {
        Slug,
        Title,
        Created_At,
        Updated_At
    }

    public enum SortOrder
    {
        Asc,
        Desc
    }

    public interface ISorter : IEquatable<ISorter>
    {
        string Property { get; }
        string Order { get; }
    }
}
