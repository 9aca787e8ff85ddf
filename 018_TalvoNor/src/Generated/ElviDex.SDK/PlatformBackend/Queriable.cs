/*
 * Provides entry points that start a typed filter chain, and a Sorter that turns a sort field and
 * a direction into lowercase strings.
 */
using System;
using System.Linq.Expressions;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend;

#nullable enable

public static class Queriable
{
    public static Queriable<T> Start<T>() where T : new()
    {
        return new();
    }
}

public class Queriable<T> : IQueriable<T> where T : new()
{
    /// <summary>
    /// Expression-bodied, so each read returns a new empty instance that no other chain shares.
    /// </summary>
    public static Queriable<T> Start => new();
}

public class Sorter : ISorter, IEquatable<ISorter>
{
    public string Property { get; private set; }
    public string Order { get; private set; }

    public Sorter(SorterType property, SortOrder order)
    {
        // Enum names are lowercased, e.g. SortOrder.Desc becomes "desc"; the string overload below
        // keeps the property text exactly as given.
        Property = property.ToString().ToLowerInvariant();
        Order = order.ToString().ToLowerInvariant();
    }

    public Sorter(string property, SortOrder order)
    {
        Property = property;
        Order = order.ToString().ToLowerInvariant();
    }

    public bool Equals(ISorter? other)
    {
        // Compares only Property, ordinally and case-sensitively, so two sorters on the same field
        // with different orders count as equal.
        return Property.Equals(other.Property);
    }

    public static ISorter Create(SorterType property, SortOrder order = SortOrder.Desc)
    {
        return new Sorter(property, order);
    }
}
