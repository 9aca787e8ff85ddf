/*
 * Wraps a key and an untyped value, with one subclass each for int, long, double, string, null and
 * bool values. Each subclass fixes ValueType and IsNumeric and formats its value with the given
 * culture, or en-US when none is passed. CastTo in each subclass first tries its own conversions,
 * such as to string. It then falls back to the base method, which only casts directly and returns
 * false on failure. PropertyFactory chooses which subclass to create.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Misc
{
    public class Property : IProperty
    {
        /// <summary>
        /// Used whenever a caller passes no culture, so numbers format with '.' as the decimal
        /// separator whatever the thread culture is.
        /// </summary>
        protected static CultureInfo CultureInfoDefault = CultureInfo.CreateSpecificCulture("en-US");

        /// <summary>
        /// Omits null members and indentation; used for JToken values when the serialization
        /// settings give no JSON settings of their own.
        /// </summary>
        protected static JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.None };

        public Property(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }
        public object Value { get; private set; }

        public virtual PropertyType ValueType { get { return PropertyType.Object; } }
        public virtual bool IsNumeric { get { return false; } }

        /// <summary>
        /// JTokens become JSON text, enums become their Description attribute text if they have
        /// one, and anything else uses ToString; the base version ignores cultureInfo.
        /// </summary>
        public virtual string ValueToString(CultureInfo cultureInfo = null, IPropertySerializationSettings serializationSettings = null)
        {
            if (Value is JToken)
            {
                if (serializationSettings != null)
                {
                    // The filter runs on a deep clone, so the stored token keeps all of its
                    // content across repeated calls.
                    var token = (Value as JToken)?.DeepClone();
                    serializationSettings.Filter(token);
                    return JsonConvert.SerializeObject(token, serializationSettings?.JsonSerializerSettings ?? JsonSerializerSettings);
                }
                return JsonConvert.SerializeObject(Value, serializationSettings?.JsonSerializerSettings ?? JsonSerializerSettings);
            }
            else if (Value != null && Value.GetType().IsEnum)
            {
                // When enum evaluating to strings, we use potential Description attribute 
                var valueName = Value.ToString();
                // An enum value with no single named member, such as 3 or a combined flags value
                // "A, B", has no matching field, so fieldInfo is null and ToString is used.
                FieldInfo fieldInfo = Value.GetType().GetField(valueName);
                DescriptionAttribute desc = fieldInfo?.GetCustomAttribute<DescriptionAttribute>();
                if (desc != null)
                    return desc.Description;
            }

            // A null Value yields null, not an empty string.
            return Value?.ToString();
        }

        /// <summary>
        /// The base cast performs no conversion: a boxed int asked for as long fails, and the
        /// method returns false with target set to default.
        /// </summary>
        public virtual bool CastTo<T>(out T target, CultureInfo cultureInfo = null)
        {
            try
            {
                // Unboxing needs the exact type, and unboxing a null Value to a non-nullable value
                // type throws; both are caught below.
                target = (T)(Value as object);
                return true;
            }
            catch
            {
                target = default(T);
                return false;
            }
        }
    }

    /// <summary>
    /// Holds an int; only a string target gets culture-aware handling, and every other T goes to
    /// the base cast.
    /// </summary>
    internal class PropertyInteger : Property
    {
        public PropertyInteger(string key, int value)
            : base(key, value)
        { }

        public override PropertyType ValueType { get { return PropertyType.Integer; } }
        public override bool IsNumeric { get { return true; } }
        public override string ValueToString(CultureInfo cultureInfo = null, IPropertySerializationSettings serializationSettings = null)
        {
            return ((int)Value).ToString(cultureInfo == null ? CultureInfoDefault : cultureInfo);
        }
        public override bool CastTo<T>(out T target, CultureInfo cultureInfo = null)
        {
            try
            {
                target = default(T);
                if (typeof(T) == typeof(string))
                {
                    int value = (int)Value;
                    target = (T)(object)value.ToString(cultureInfo == null ? CultureInfoDefault : cultureInfo);
                    return true;
                }
            }
            catch { }
            // The fallback is called without cultureInfo, which the base cast does not use anyway.
            return base.CastTo(out target);
        }
    }

    internal class PropertyLong : Property
    {
        public PropertyLong(string key, long value)
            : base(key, value)
        { }

        public override PropertyType ValueType { get { return PropertyType.Long; } }
        public override bool IsNumeric { get { return true; } }
        public override string ValueToString(CultureInfo cultureInfo = null, IPropertySerializationSettings serializationSettings = null)
        {
            return ((long)Value).ToString(cultureInfo == null ? CultureInfoDefault : cultureInfo);
        }
        public override bool CastTo<T>(out T target, CultureInfo cultureInfo = null)
        {
            try
            {
                target = default(T);
                if (typeof(T) == typeof(string))
                {
                    long value = (long)Value;
                    target = (T)(object)value.ToString(cultureInfo == null ? CultureInfoDefault : cultureInfo);
                    return true;
                }
            }
            catch { }
            return base.CastTo(out target);
        }
    }

    /// <summary>
    /// Holds a double. Clamping happens only in ValueToString and only when settings are supplied;
    /// CastTo to string formats the raw value.
    /// </summary>
    internal class PropertyDouble : Property
    {
        public PropertyDouble(string key, double value)
            : base(key, value)
        { }

        public override PropertyType ValueType { get { return PropertyType.Double; } }
        public override bool IsNumeric { get { return true; } }
        public override string ValueToString(CultureInfo cultureInfo = null, IPropertySerializationSettings serializationSettings = null)
        {
            // Without settings the value is formatted exactly as stored, so 1e-200 stays "1E-200".
            var doubleValue = serializationSettings != null? serializationSettings.ClampDouble((double)Value) : (double)Value;

            return doubleValue.ToString(cultureInfo == null ? CultureInfoDefault : cultureInfo);
        }
        public override bool CastTo<T>(out T target, CultureInfo cultureInfo = null)
        {
            try
            {
                target = default(T);
                if (typeof(T) == typeof(string))
                {
                    double value = (double)Value;
                    target = (T)(object)value.ToString(cultureInfo == null ? CultureInfoDefault : cultureInfo);
                    return true;
                }
            }
            catch { }
            return base.CastTo(out target);
        }
    }

    /// <summary>
    /// Holds a string that ValueToString returns unchanged, ignoring the culture; CastTo parses it
    /// into bool or numeric targets.
    /// </summary>
    internal class PropertyString : Property
    {
        public PropertyString(string key, string value)
            : base(key, value)
        { }

        public override PropertyType ValueType { get { return PropertyType.String; } }
        public override bool IsNumeric { get { return false; } }
        public override string ValueToString(CultureInfo cultureInfo = null, IPropertySerializationSettings serializationSettings = null)
        {
            return (string)Value;
        }
        public override bool CastTo<T>(out T target, CultureInfo cultureInfo = null)
        {
            try
            {
                target = default(T);
                var val = (string)Value;
                bool b;
                // `target is bool` tests the boxed default(T), so it matches only when T is
                // exactly bool. For reference types or Nullable<T>, target is null and every check
                // fails, leaving the base cast.
                if (target is bool && Boolean.TryParse(val, out b))
                {
                    target = (T)(object)b;
                    return true;
                }
                int i;
                // NumberStyles.Integer allows a sign and whitespace but no decimal point: "1.5"
                // fails for int, and the base cast of a string to int then returns false.
                if (target is int && Int32.TryParse(val, NumberStyles.Integer, cultureInfo == null ? CultureInfoDefault : cultureInfo, out i))
                {
                    target = (T)(object)i;
                    return true;
                }
                long l;
                if (target is long && Int64.TryParse(val, NumberStyles.Integer, cultureInfo == null ? CultureInfoDefault : cultureInfo, out l))
                {
                    target = (T)(object)l;
                    return true;
                }
                float f;
                // NumberStyles.Float allows a decimal point and an exponent but no thousands
                // separator, so "1,000.5" fails under en-US.
                if (target is float && Single.TryParse(val, NumberStyles.Float, cultureInfo == null ? CultureInfoDefault : cultureInfo, out f))
                {
                    target = (T)(object)f;
                    return true;
                }
                double d;
                if (target is double && Double.TryParse(val, NumberStyles.Float, cultureInfo == null ? CultureInfoDefault : cultureInfo, out d))
                {
                    target = (T)(object)d;
                    return true;
                }
            }
            catch { }
            // For a string target this cast succeeds and returns the stored string.
            return base.CastTo(out target);
        }
    }

    /// <summary>
    /// Value is always null: ValueToString returns null, and CastTo succeeds for reference or
    /// nullable targets and returns false for value types.
    /// </summary>
    internal class PropertyNull : Property
    {
        public PropertyNull(string key) : base(key, null) { }

        public override PropertyType ValueType { get { return PropertyType.Null; } }
        public override bool IsNumeric { get { return false; } }
    }

    /// <summary>
    /// Holds a bool; ValueToString gives "True" or "False", but CastTo to string lowercases to
    /// "true" or "false".
    /// </summary>
    internal class PropertyBoolean : Property
    {
        public PropertyBoolean(string key, bool value)
            : base(key, value)
        { }

        public override PropertyType ValueType { get { return PropertyType.Boolean; } }
        public override bool IsNumeric { get { return false; } }
        public override string ValueToString(CultureInfo cultureInfo = null, IPropertySerializationSettings serializationSettings = null)
        {
            return ((bool)Value).ToString(cultureInfo == null ? CultureInfoDefault : cultureInfo);
        }
        public override bool CastTo<T>(out T target, CultureInfo cultureInfo = null)
        {
            try
            {
                target = default(T);
                if (typeof(T) == typeof(string))
                {
                    var value = (bool)Value;
                    target = (T)(object)(value.ToString(cultureInfo == null ? CultureInfoDefault : cultureInfo).ToLowerInvariant());
                    return true;
                }
            }
            catch { }
            return base.CastTo(out target);
        }
    }
}
