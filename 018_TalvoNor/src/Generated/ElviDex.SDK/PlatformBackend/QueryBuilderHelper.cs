/*
 * Holds the state behind the fluent filter chain. FilterProperty names the field being filtered,
 * FilterQuery is one entry of prefix, name, operator and value, and FilterQueryCollection merges
 * incoming queries and compiles them into one key and value pair. AddQuery must receive connectors
 * and conditions in call order, because a condition fills in the connector-only entry just before
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend;

#nullable enable

internal class FilterProperty<T> : IFilterProperty<T>
{
    public string PropertyName { get; }
    public IFilterQueryCollection<T> Collection { get; }
    public IQueriable<T> SourceObject { get; }

    public FilterProperty(string name, IQueriable<T> sourceObj, IFilterQueryCollection<T>? collection = null)
    {
        PropertyName = name;
        SourceObject = sourceObj;

        // A property created without a collection starts a chain and owns a new collection. Later
        // properties reuse the caller's collection, so all conditions land in one list.
        if (collection != null)
        {
            Collection = collection;
        }
        else
        {
            Collection = new FilterQueryCollection<T>(this);
        }
    }
}

internal class FilterQuery : IFilterQuery
{
    public string Prefix { get; private set; }
    public string PropertyName { get; private set; }
    public string Operator { get; private set; }
    public object? Value { get; private set; }

    /// <summary>
    /// Connector-only form: PropertyName and Operator stay null, which IsComplete reports as
    /// incomplete.
    /// </summary>
    public FilterQuery(string prefix = "")
    {
        Prefix = prefix;
    }

    public FilterQuery(string key, string op, object? value)
    {
        Prefix = "";
        PropertyName = key;
        Operator = op;
        Value = value;
    }

    /// <summary>
    /// SoftMerge keeps this query's own prefix, so a connector's &amp; or | survives when a
    /// condition fills the entry in; HardMerge also copies the incoming prefix.
    /// </summary>
    public void SoftMerge(IFilterQuery q)
    {
        PropertyName = q.PropertyName;
        Operator = q.Operator;
        Value = q.Value;
    }

    public void HardMerge(IFilterQuery q)
    {
        SoftMerge(q);
        Prefix = q.Prefix;
    }

    public bool IsComplete()
    {
        var result = true;

        // a query is complete iff it has these properties set
        if (string.IsNullOrEmpty(PropertyName))
        {
            result = false;
        }
        if (string.IsNullOrEmpty(Operator))
        {
            result = false;
        }

        return result;
    }

    public KeyValuePair<string, object?> ToKeyValuePair()
    {
        // Gives the key and value for one condition, e.g. name[=] with its value.
        return new KeyValuePair<string, object?>(PropertyName + "[" + Operator + "]", Value);
    }
}

internal class FilterQueryCollection<T> : IFilterQueryCollection<T>, IQueryCollection
{
    public IFilterProperty<T> Property { get; private set; }
    public List<FilterQuery> Collection { get; set; }

    public FilterQueryCollection(IFilterProperty<T> prop)
    {
        Collection = [];
        Property = prop;
    }

    public void UpdateProperty(IFilterProperty<T> property)
    {
        Property = property;
    }

    public void AddQuery(IFilterQuery query)
    {
        // Every stored entry is either this fresh copy or the existing last entry, so the caller's
        // query object itself is never kept in the list.
        var q = new FilterQuery();

        if (Collection.Count > 0)
        {
            var last = Collection.Last();

            if (!last.IsComplete())
            {
                q = last;
                q.SoftMerge(query);
            }
            else
            {
                q.HardMerge(query);
            }
        }
        else
        {
            q.HardMerge(query);
        }

        // FilterQuery does not override Equals, so Contains compares references and skips the add
        // only when q is the merged last entry.
        if (!Collection.Contains(q))
        {
            Collection.Add(q);
        }
    }

    public KeyValuePair<string, object?> Compile()
    {
        if (Collection.Count == 0)
        {
            // An empty collection compiles to a default pair whose key and value are both null.
            return new KeyValuePair<string, object?>();
        }

        List<object?> valueList = [];
        var paramKeyStr = new StringBuilder();

        for (var i = 0; i < Collection.Count; i++)
        {
            var q = Collection[i];
            valueList.Add(q.Value);

            if (i != 0)
            {
                // The first entry's prefix is never written, so a chain that begins with And or Or
                // compiles as if it had no connector. Later entries without a prefix are joined
                // with &.
                paramKeyStr.Append(string.IsNullOrEmpty(q.Prefix) ? QueryBuilder._AND : q.Prefix);
            }

            paramKeyStr.Append(q.PropertyName);
            paramKeyStr.Append($"[{q.Operator}]");
        }

        // A single condition returns its value directly. Two or more return a list in key order;
        // e.g. EqualTo("a"), Or(), then GreaterThan(3) on age give name[=]|age[>] with ["a", 3].
        return new KeyValuePair<string, object?>(paramKeyStr.ToString(), valueList.Count == 1 ? valueList[0] : valueList);
    }
}
