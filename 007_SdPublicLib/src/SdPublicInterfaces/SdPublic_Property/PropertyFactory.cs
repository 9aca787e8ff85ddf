/*
 * Turns CLR values or JSON members into typed properties and builds property lists. Each list it
 * creates receives both the factory and the same culture provider.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Misc
{
    public class PropertyFactory : IPropertyFactory
    {
        public PropertyFactory(ICultureInfoProvider cultureInfoProvider)
        {
            CultureInfoProvider = cultureInfoProvider;
        }

        /// <summary>
        /// Checks run bool, double, int, long, string. Any other value, including float, decimal
        /// and null, becomes a plain Property of type Object, not a PropertyNull.
        /// </summary>
        public IProperty Create(string key, object value)
        {
            if (value is bool)
                return Boolean(key, (bool)value);

            if (value is double)
                return Double(key, (double)value);

            if (value is int)
                return Integer(key, (int)value);

            if (value is long)
                return Long(key, (long)value);

            if (value is string)
                return String(key, (string)value);

            return Object(key, value);
        }

        public IProperty Boolean(string key, bool value) { return new PropertyBoolean(key, value); }

        public IProperty Double(string key, double value) { return new PropertyDouble(key, value); }

        public IProperty Integer(string key, int value) { return new PropertyInteger(key, value); }

        public IProperty Long(string key, long value) { return new PropertyLong(key, value); }

        public IProperty String(string key, string value) { return new PropertyString(key, value); }

        public IProperty Object(string key, object value) { return new Property(key, value); }

        public IProperty Null(string key) { return new PropertyNull(key); }


        public IPropertyList PropertyList() { return new PropertyList(this, CultureInfoProvider); }
        public IPropertyList PropertyList(IProperty property) { return new PropertyList(new List<IProperty> { property }, this, CultureInfoProvider); }
        public IPropertyList PropertyList(IEnumerable<IProperty> properties) { return new PropertyList(properties, this, CultureInfoProvider); }

        /// <summary>
        /// Converts a token to the requested type. A conversion that throws, such as the text "abc"
        /// read as Double, makes the method return null instead of throwing. A type with no branch
        /// yields a PropertyNull.
        /// </summary>
        public IProperty FromJToken(string key, JToken token, PropertyType type)
        {
            try
            {
                if (type == PropertyType.Boolean)
                    return new PropertyBoolean(key, token.Value<bool>());
                if (type == PropertyType.Double)
                    return new PropertyDouble(key, token.Value<double>());
                if (type == PropertyType.Long)
                    return new PropertyLong(key, token.Value<long>());
                if (type == PropertyType.Integer)
                    return new PropertyInteger(key, token.Value<int>());
                if (type == PropertyType.String)
                    return new PropertyString(key, token.Value<string>());
                if (type == PropertyType.Object)
                    return new Property(key, token.Value<object>());
                return new PropertyNull(key);
            }
            catch
            {
                return null;
            }
        }

        public IPropertyList PropertyList(string json)
        {
           // Parsing is not caught here, so invalid JSON, or JSON that isn't an object, throws to
           // the caller.
           var jobj = JObject.Parse(json);
            return PropertyList(jobj);
        }

        public IPropertyList PropertyList(JObject jobj)
        {
            var props = new PropertyList(this, CultureInfoProvider);

            foreach (var kvp in jobj)
            {
                var token = kvp.Value;
                // JSON integers become Long properties, never Integer, and dates become strings.
                // Objects and arrays keep the token as an Object, while JSON null and any other
                // token type are skipped without adding a property.
                if (token.Type == JTokenType.Boolean)
                    props.AddProperty(FromJToken(kvp.Key, token, PropertyType.Boolean));
                else if (token.Type == JTokenType.Integer)
                    props.AddProperty(FromJToken(kvp.Key, token, PropertyType.Long));
                else if (token.Type == JTokenType.Float)
                    props.AddProperty(FromJToken(kvp.Key, token, PropertyType.Double));
                else if (token.Type == JTokenType.String || token.Type == JTokenType.Date)
                    props.AddProperty(FromJToken(kvp.Key, token, PropertyType.String));
                else if (token.Type == JTokenType.Object || token.Type == JTokenType.Array)
                    props.AddProperty(FromJToken(kvp.Key, token, PropertyType.Object));
            }

            return props;
        }

        /// <summary>
        /// Passed on to every list this factory creates.
        /// </summary>
        private ICultureInfoProvider CultureInfoProvider { get; set; }
    }
}
