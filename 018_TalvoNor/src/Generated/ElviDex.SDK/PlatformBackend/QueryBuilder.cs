/*
 * Builds filter expressions for typed backend queries through fluent extension methods. A chain
 * starts with Property or Relation on an IQueriable, which creates a FilterProperty owning a fresh
 * FilterQueryCollection. Each condition method then appends a FilterQuery holding the current
 * property's name, an operator symbol and a value, and returns the collection so the next call
 * continues on it. And and Or append a prefix-only query that the next condition fills in.
 * Property and Relation on the collection swap in the property that later conditions use. Names
 * come from a member's JsonProperty attribute when it has one, otherwise from the member name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend;

#nullable enable

public static class QueryBuilder
{
    // constants
    internal const string _AND = "&";

    /// <summary>
    /// Operator symbols; Compile wraps each one in brackets after its property name, so
    /// GreaterOrEqualTo on age yields the key segment age[&gt;=].
    /// </summary>
    private const string _EQUAL = "=";
    private const string _GREATER_OR_EQUAL = ">=";
    private const string _GREATER_THAN = ">";
    private const string _IN_ARRAY = ",";
    private const string _NOT_IN_ARRAY = "!,";
    private const string _IS_NOT_NULL = "!?";
    private const string _IS_NULL = "?";
    private const string _LESS_OR_EQUAL = "<=";
    private const string _LESS_THAN = "<";
    private const string _LIKE = "%";
    private const string _OR = "|";
    private const string _UNEQUAL = "!=";

    // functions

    // connectors for filter queries
    public static IFilterQueryCollection<T> And<T>(this IFilterQueryCollection<T> col)
    {
        // The prefix-only query is incomplete, so the next condition merges into it and the prefix
        // ends up in front of that condition. Two connectors in a row keep the first one's prefix.
        col.AddQuery(new FilterQuery(_AND)); // just an '&' prefix
        return col;
    }

    // conditionals on filter properties
    public static IFilterQueryCollection<T> EqualTo<T>(this IFilterProperty<T> prop, object value)
    {
        // This overload serves the first condition after Property or Relation. It adds the query
        // to the collection that the property belongs to and returns that collection.
        var query = new FilterQuery(prop.PropertyName, _EQUAL, value);
        prop.Collection.AddQuery(query);
        return prop.Collection;
    }

    public static IFilterQueryCollection<T> EqualTo<T>(this IFilterQueryCollection<T> col, object value)
    {
        // Takes the name from whichever property was last set on the collection. Calling a
        // condition twice with no connector adds two conditions on the same field, joined with &
        // at compile time.
        var query = new FilterQuery(col.Property.PropertyName, _EQUAL, value);
        col.AddQuery(query);
        return col;
    }

    public static IFilterQueryCollection<T> GreaterOrEqualTo<T>(this IFilterProperty<T> prop, object value)
    {
        var query = new FilterQuery(prop.PropertyName, _GREATER_OR_EQUAL, value);
        prop.Collection.AddQuery(query);
        return prop.Collection;
    }

    public static IFilterQueryCollection<T> GreaterOrEqualTo<T>(this IFilterQueryCollection<T> col, object value)
    {
        var query = new FilterQuery(col.Property.PropertyName, _GREATER_OR_EQUAL, value);
        col.AddQuery(query);
        return col;
    }

    public static IFilterQueryCollection<T> GreaterThan<T>(this IFilterProperty<T> prop, object value)
    {
        var query = new FilterQuery(prop.PropertyName, _GREATER_THAN, value);
        prop.Collection.AddQuery(query);
        return prop.Collection;
    }

    public static IFilterQueryCollection<T> GreaterThan<T>(this IFilterQueryCollection<T> col, object value)
    {
        var query = new FilterQuery(col.Property.PropertyName, _GREATER_THAN, value);
        col.AddQuery(query);
        return col;
    }

    public static IFilterQueryCollection<T> InArray<T, TP>(this IFilterProperty<T> prop, IEnumerable<TP> value)
    {
        // The whole sequence is stored as one value object, not spread into separate entries.
        var query = new FilterQuery(prop.PropertyName, _IN_ARRAY, value);
        prop.Collection.AddQuery(query);
        return prop.Collection;
    }

    public static IFilterQueryCollection<T> InArray<T, TP>(this IFilterQueryCollection<T> col, IEnumerable<TP> value)
    {
        var query = new FilterQuery(col.Property.PropertyName, _IN_ARRAY, value);
        col.AddQuery(query);
        return col;
    }

    public static IFilterQueryCollection<T> NotInArray<T, TP>(this IFilterProperty<T> prop, IEnumerable<TP> value)
    {
        var query = new FilterQuery(prop.PropertyName, _NOT_IN_ARRAY, value);
        prop.Collection.AddQuery(query);
        return prop.Collection;
    }

    public static IFilterQueryCollection<T> NotInArray<T, TP>(this IFilterQueryCollection<T> col, IEnumerable<TP> value)
    {
        var query = new FilterQuery(col.Property.PropertyName, _NOT_IN_ARRAY, value);
        col.AddQuery(query);
        return col;
    }

    public static IFilterQueryCollection<T> IsNotNull<T>(this IFilterProperty<T> prop)
    {
        // Null checks carry a null value; the operator alone expresses the test.
        var query = new FilterQuery(prop.PropertyName, _IS_NOT_NULL, null);
        prop.Collection.AddQuery(query);
        return prop.Collection;
    }

    public static IFilterQueryCollection<T> IsNotNull<T>(this IFilterQueryCollection<T> col)
    {
        var query = new FilterQuery(col.Property.PropertyName, _IS_NOT_NULL, null);
        col.AddQuery(query);
        return col;
    }

    public static IFilterQueryCollection<T> IsNull<T>(this IFilterProperty<T> prop)
    {
        var query = new FilterQuery(prop.PropertyName, _IS_NULL, null);
        prop.Collection.AddQuery(query);
        return prop.Collection;
    }

    public static IFilterQueryCollection<T> IsNull<T>(this IFilterQueryCollection<T> col)
    {
        var query = new FilterQuery(col.Property.PropertyName, _IS_NULL, null);
        col.AddQuery(query);
        return col;
    }

    public static IFilterQueryCollection<T> LessOrEqualTo<T>(this IFilterProperty<T> prop, object value)
    {
        var query = new FilterQuery(prop.PropertyName, _LESS_OR_EQUAL, value);
        prop.Collection.AddQuery(query);
        return prop.Collection;
    }

    public static IFilterQueryCollection<T> LessOrEqualTo<T>(this IFilterQueryCollection<T> col, object value)
    {
        var query = new FilterQuery(col.Property.PropertyName, _LESS_OR_EQUAL, value);
        col.AddQuery(query);
        return col;
    }

    public static IFilterQueryCollection<T> LessThan<T>(this IFilterProperty<T> prop, object value)
    {
        var query = new FilterQuery(prop.PropertyName, _LESS_THAN, value);
        prop.Collection.AddQuery(query);
        return prop.Collection;
    }

    public static IFilterQueryCollection<T> LessThan<T>(this IFilterQueryCollection<T> col, object value)
    {
        var query = new FilterQuery(col.Property.PropertyName, _LESS_THAN, value);
        col.AddQuery(query);
        return col;
    }

    public static IFilterQueryCollection<T> Like<T>(this IFilterProperty<T> prop, object value)
    {
        var query = new FilterQuery(prop.PropertyName, _LIKE, value);
        prop.Collection.AddQuery(query);
        return prop.Collection;
    }

    public static IFilterQueryCollection<T> Like<T>(this IFilterQueryCollection<T> col, object value)
    {
        var query = new FilterQuery(col.Property.PropertyName, _LIKE, value);
        col.AddQuery(query);
        return col;
    }

    public static IFilterQueryCollection<T> Or<T>(this IFilterQueryCollection<T> col)
    {
        // Merges the same way as And, and Compile writes | before the next condition instead of &.
        col.AddQuery(new FilterQuery(_OR)); // just a '|' prefix
        return col;
    }

    // properties to filter
    public static IFilterProperty<T> Property<T, TP>(
        this IQueriable<T> obj, Expression<Func<T, TP>> property)
    {
        // Starts a new chain: with no collection argument, FilterProperty creates its own empty
        // collection.
        var name = GetMemberName(property);
        return new FilterProperty<T>(name, obj);
    }

    public static IFilterProperty<T> Property<T, TP>(
        this IFilterQueryCollection<T> collection, Expression<Func<T, TP>> property)
    {
        var name = GetMemberName(property);
        // Keeps the current property's source object, so every property in the chain refers to the
        // same IQueriable.
        var source = collection.Property.SourceObject;

        // Replaces the current property only; queries already added keep the names they were built
        // with.
        collection.UpdateProperty(new FilterProperty<T>(name, source, collection));

        // return the added property
        return collection.Property;
    }

    public static IFilterProperty<T> Property<T>(
        this IFilterQueryCollection<T> collection, string property)
    {
        // The string is used as given, with no JsonProperty lookup, so the caller supplies the
        // wire name.
        var name = property;
        var source = collection.Property.SourceObject;
        collection.UpdateProperty(new FilterProperty<T>(name, source, collection));

        // return the added property
        return collection.Property;
    }

    public static IFilterProperty<T> Relation<T, TR, TRQ>(
        this IQueriable<T> obj, Expression<Func<T, IQueriable<TR>>> relation, Expression<Func<TR, TRQ>> property)
    {
        var r = GetMemberName(relation);
        var p = GetMemberName(property);
        // Joins both resolved names with a dot; e.g. a relation named owner and a property named
        // id give owner.id.
        return new FilterProperty<T>($"{r}.{p}", obj);
    }

    public static IFilterProperty<T> Relation<T, TR, TRQ>(
        this IFilterQueryCollection<T> collection, Expression<Func<T, IQueriable<TR>>> relation,
        Expression<Func<TR, TRQ>> property)
    {
        var r = GetMemberName(relation);
        var p = GetMemberName(property);
        var source = collection.Property.SourceObject;

        collection.UpdateProperty(new FilterProperty<T>($"{r}.{p}", source, collection));

        // return the added property
        return collection.Property;
    }

    public static IFilterQueryCollection<T> UnequalTo<T>(this IFilterProperty<T> prop, object value)
    {
        var query = new FilterQuery(prop.PropertyName, _UNEQUAL, value);
        prop.Collection.AddQuery(query);
        return prop.Collection;
    }

    public static IFilterQueryCollection<T> UnequalTo<T>(this IFilterQueryCollection<T> col, object value)
    {
        var query = new FilterQuery(col.Property.PropertyName, _UNEQUAL, value);
        col.AddQuery(query);
        return col;
    }

    // helper functions
    private static string GetMemberName<T, TP>(Expression<Func<T, TP>> property)
    {
        // Only a plain member access is accepted. A method call, or a conversion such as an int
        // member returned through Func<T, object>, has a different body type and is rejected.
        if (property.Body is not MemberExpression expression)
        {
            throw new ArgumentException("You must pass a lambda of the form: '() => Class.Property' or '() => object.Property'");
        }

        // Inherited attributes are included, and the first JsonPropertyAttribute found supplies
        // the name.
        var jsonPropertyAttribute = (expression.Member.GetCustomAttributes(typeof(JsonPropertyAttribute), true)
                .FirstOrDefault()
            as JsonPropertyAttribute);

        // Falls back to the CLR member name when there is no attribute or the attribute sets no
        // name; e.g. ModelId with [JsonProperty("model_id")] gives model_id.
        return jsonPropertyAttribute?.PropertyName ?? expression.Member.Name;
    }
}
