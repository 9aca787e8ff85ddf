/*
 * Represents one data entry of an asset that either holds an inline value or points at a shared
 * accessor, and converts it to and from an index-based JSON object. Accessor, type hint and
 * attributes are written as numbers, and LoadFromJObject resolves those numbers back through the
 * deserialization context's lists, so those lists must already be filled before items are read.
 * When the content has no type hint, the JSON token kind of the value picks a primitive type, and
 * a matching hint is created through the component factory. Equality and hashing compare the
 * accessor or the inline value, plus the type hint and, for equality only, the attributes.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using System;
using System.Linq;
namespace ElviDex.Public.SdDtf
{
    public class SdDtfDataItem : ISdDtfDataItem
    {
        public SdDtfDataItem()
        {
            InitializePropertyId();
        }
        public SdDtfDataItem(ISdDtfDataItem other)
        {
            // Only references are copied. Value is read through the other item's getter, so an
            // accessor's current value also lands in _Value, but this item's getter still returns
            // Accessor.Value.
            this.Accessor = other.Accessor;
            this.Attributes = other.Attributes;
            this.TypeHint = other.TypeHint;
            this.Value = other.Value;
            InitializePropertyId();
        }
        public SdDtfDataItem(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);
            // The id is set after loading, so each item read from JSON gets a fresh "dataItem" id
            // no matter what the content holds.
            InitializePropertyId();
        }
        public SdDtfDataItem(
            ISdDtfAccessor accessor,
            ISdDtfTypeHint typeHint,
            ISdDtfAttributes attributes)
        {
            this.Accessor = accessor;
            this.TypeHint = typeHint;
            this.Attributes = attributes;

            InitializePropertyId();
        }

        public SdDtfDataItem(
            object value,
            ISdDtfTypeHint typeHint,
            ISdDtfAttributes attributes)
        {
            // Writes the backing field directly; with no accessor, this is what Value returns.
            _Value = value;
            this.TypeHint = typeHint;
            this.Attributes = attributes;

            InitializePropertyId();
        }
        protected void InitializePropertyId()
        {
            // Each instance gets its own new id. The GetJson methods use its Serial when that is
            // zero or more, and fall back to a position lookup in the asset's lists otherwise.
            PropertyId = new SdDtfPropertyId("dataItem");
        }

        public ISdDtfPropertyId PropertyId { get; private set; }
        public ISdDtfAccessor Accessor { get; private set; }
        private object _Value { get; set; } = default;
        /// <summary>
        /// An accessor takes precedence: while Accessor is set, the stored _Value is ignored on
        /// read.
        /// </summary>
        public object Value
        {
            get
            {
                if (Accessor != null)
                    return Accessor.Value;
                else
                    return _Value;
            }
            protected set
            {
                _Value = value;
            }
        }
        public ISdDtfTypeHint TypeHint { get; protected set; }
        public ISdDtfAttributes Attributes { get; protected set; }
        public virtual JToken GetJson(ISdDtfSerializationContext context)
        {
            return GetJson(context, null);
        }
        protected virtual JToken GetJson(
            ISdDtfSerializationContext context,
            object valueOverride = null)
        {
            // Accessor, type hint and attributes each become a number: the object's own Serial
            // when its PropertyId has one of zero or more, otherwise its position in the matching
            // asset list found by Utils.IndexOf.
            int? accessorId = Accessor != null ? ((Accessor.PropertyId != null && Accessor.PropertyId.Serial >= 0) ? Accessor.PropertyId.Serial : Utils.IndexOf(context.Asset.Accessors, Accessor)) : null;
            // valueOverride lets a derived class write a value other than Value; it is dropped
            // whenever an accessor number is written.
            var valueToUse = !accessorId.HasValue ? (valueOverride ?? Value) : null;
            // A missing type hint or attributes becomes -1, which the anonymous object turns into
            // null, and NullValueHandling.Ignore then omits the key. For example, TypeHint null
            // and Attributes with Serial 2 give an object with value and "attributes":2 but no
            // typeHint key.
            int? typeHintId = TypeHint == null ? -1 : ((TypeHint.PropertyId != null && TypeHint.PropertyId.Serial >= 0) ? TypeHint.PropertyId.Serial : Utils.IndexOf(context.Asset.TypeHints, TypeHint));
            int? attributeId = Attributes == null ? -1 : ((Attributes.PropertyId != null && Attributes.PropertyId.Serial >= 0) ? Attributes.PropertyId.Serial : Utils.IndexOf(context.Asset.Attributes, Attributes));
            return JObject.FromObject(new
            {
                accessor = accessorId,
                // only add value if there is no accessor
                value = valueToUse,
                typeHint = typeHintId >= 0 ? typeHintId : null,
                attributes = attributeId >= 0 ? attributeId : null,
            }, new JsonSerializer()
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        /// <summary>
        /// Hook for derived classes to map a type hint to a .NET type used to convert the loaded
        /// value. The base never maps one, so LoadFromJObject falls through to its other branches.
        /// </summary>
        public virtual bool TryGetDotNetTypeForTypeHint(ISdDtfTypeHint typeHint, out Type type)
        {
            type = typeof(object);
            return false;
        }

        private bool TryReadPrimitiveType(JToken value, out Type t, out string typeHint)
        {
            // Maps a JSON token kind to a .NET type and a hint name. Arrays, objects, null and any
            // other kind return false, so the caller keeps the raw value under an "object" hint.
            switch (value.Type)
            {
                case JTokenType.Integer:
                    t = typeof(int);
                    typeHint = "int32";
                    break;
                case JTokenType.Float:
                    t = typeof(double);
                    typeHint = "double";
                    break;
                case JTokenType.String:
                    t = typeof(string);
                    typeHint = "string";
                    break;
                case JTokenType.Boolean:
                    t = typeof(bool);
                    typeHint = "boolean";
                    break;
                default:
                    t = null;
                    typeHint = null;
                    return false;
            }
            return true;
        }
        public virtual ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            // typehint first, so we know what the value is
            if (content.TryGetValue("typeHint", out JToken typeHintToken) && typeHintToken.Type == JTokenType.Integer)
            {
                // ElementAt indexes the context list, so an id out of range throws
                // ArgumentOutOfRangeException. A typeHint token that is not an integer is ignored.
                int typeHintId = (int)typeHintToken;
                this.TypeHint = context.TypeHints.ElementAt(typeHintId);
            }
            if (content.TryGetValue("accessor", out JToken accessorToken) && accessorToken.Type == JTokenType.Integer)
            {
                int accessorId = (int)accessorToken;
                // With an accessor, any value key in the content is not read.
                this.Accessor = context.Accessors.ElementAt(accessorId);
            }
            else
            {
                if (content.TryGetValue("value", out JToken valueToken))
                {
                    Type systemType = null;
                    if (TryGetDotNetTypeForTypeHint(TypeHint, out systemType))
                    {
                        _Value = valueToken.ToObject(systemType);
                    }
                    else
                    {
                        // A hint that the type hook cannot map keeps the token's own value without
                        // inferring a type or replacing the hint.
                        if (this.TypeHint != null)
                        {
                            _Value = valueToken.Value<object>();
                        }
                        else if (TryReadPrimitiveType(valueToken, out systemType, out var systemTypeHint))
                        {
                            // With no hint in the content, the token kind decides. For example,
                            // {"value": 2.5} stores the double 2.5 and creates a "double" hint.
                            _Value = valueToken.ToObject(systemType);
                            this.TypeHint = context.ComponentFactory.CreateTypeHint(systemTypeHint);
                        }
                        else
                        {
                            // Tokens without a primitive kind, such as arrays or null, are stored
                            // via Value<object>() under an "object" hint.
                            _Value = valueToken.Value<object>();
                            this.TypeHint = context.ComponentFactory.CreateTypeHint("object");
                        }
                    }
                }
            }
            if (content.TryGetValue("attributes", out JToken attributesToken) &&
                attributesToken.Type == JTokenType.Integer)
            {
                var attributeId = (int)attributesToken;
                this.Attributes = context.Attributes.ElementAt(attributeId);
            }
            return this;
        }

        public override int GetHashCode()
        {
            int hash = 13;
            // A null TypeHint makes the nullable sum null, and GetValueOrDefault turns it into 0,
            // dropping the seed 13. For example, a null hint and a Value hashing to 5 give 0*7+5 =
            // 5.
            hash = ((hash * 7) + TypeHint?.GetHashCode()).GetValueOrDefault();
            // Attributes are left out of the hash. Items that are equal under Equals still hash
            // alike, because Equals also compares everything used here.
            if (Accessor == null)
            {
                hash = (hash * 7) + (Value?.GetHashCode() ?? 0);
            }
            else
            {
                hash = (hash * 7) + Accessor.GetHashCode();
            }
            return hash;
        }
        public override bool Equals(object other)
        {
            // A null or non-item argument fails the pattern and returns false.
            return (other is ISdDtfDataItem di) && Equals(di);
        }

        public virtual bool Equals(ISdDtfDataItem other)
        {
            if (Accessor == null && other.Accessor == null)
            {
                // object.Equals accepts null values and compares boxed values such as ints by
                // value.
                if (!object.Equals(Value, other.Value))
                {
                    return false;
                }
            }
            else if (Accessor != null && other.Accessor != null)
            {
                if (!Accessor.Equals(other.Accessor))
                {
                    return false;
                }
            }
            else
            {
                // either one has a value, or an accessor but not both
                return false;
            }
            // Attributes, and then TypeHint, must be either both null or both set and equal.
            if ((Attributes != null && other.Attributes == null) ||
                (Attributes == null && other.Attributes != null))
            {
                return false;
            }
            if (Attributes != null && other.Attributes != null)
            {
                if (!Attributes.Equals(other.Attributes))
                {
                    return false;
                }
            }

            if ((TypeHint != null && other.TypeHint == null) ||
                (TypeHint == null && other.TypeHint != null))
            {
                return false;
            }
            if (TypeHint != null && other.TypeHint != null)
            {
                if (!TypeHint.Equals(other.TypeHint))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
