/*
 * Declares a keyed, dynamically typed value with a type tag and a numeric flag. Its cast to a
 * requested type returns a bool, and both the cast and string output take an optional culture.
 */
using System.Globalization;
using System;

namespace ElviDex.Public.Misc
{
    public interface IProperty
    {
        string Key { get; }
        dynamic Value { get; }        
        bool CastTo<T>(out T target, CultureInfo cultureInfo = null);

        string ValueToString(CultureInfo cultureInfo = null, IPropertySerializationSettings serializationSettings = null);
        PropertyType ValueType { get; }
        bool IsNumeric { get; }
    }
}
