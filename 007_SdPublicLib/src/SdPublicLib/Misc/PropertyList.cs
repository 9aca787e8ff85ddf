/*
 * Keeps properties keyed by their Key in a ConcurrentDictionary, where adding a property with an
 * existing key replaces the old one, and turns them into a JObject with one entry per property.
 * The factory is only stored; the culture provider's Default is used when a value is formatted as
 * text. Clear swaps in a new empty dictionary. BeginInit runs the InitializeProperties hook, which
 * a derived list can override to seed entries.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Linq;
using ElviDex.Public.Extensions;
using ElviDex.Public.Misc;

namespace ElviDex.Public.Misc
{
    public class PropertyList : IPropertyList, IJsonSerializable, ISupportInitialize
    {

        public PropertyList(IPropertyFactory propertyFactory, ICultureInfoProvider cultureInfoProvider)
        {
            PropertyFactory = propertyFactory;
            CultureInfoProvider = cultureInfoProvider;
            Clear();
        }

        /// <summary>
        /// A null sequence gives an empty list. When keys repeat, the last property with that key
        /// wins.
        /// </summary>
        public PropertyList(IEnumerable<IProperty> props, IPropertyFactory propertyFactory, ICultureInfoProvider cultureInfoProvider) {
            PropertyFactory = propertyFactory;
            CultureInfoProvider = cultureInfoProvider;
            if (props == null) {
                Clear();
                return;
            }
            Clear();
            foreach (IProperty prop in props) {
                DictionaryOfProperties[prop.Key] = prop;
            }
        }

        /// <summary>
        /// The same IProperty objects are shared with the source, not cloned. A null source gives
        /// an empty list with no factory or culture provider.
        /// </summary>
        public PropertyList(IPropertyList propertyList) {
            if (propertyList == null) {
                Clear();
            }
            else {
                Clear();
                foreach (IProperty prop in propertyList.Properties) {
                    DictionaryOfProperties[prop.Key] = prop;
                }
            }
            PropertyFactory = propertyList?.PropertyFactory;
            CultureInfoProvider = propertyList?.CultureInfoProvider;
        }


        ConcurrentDictionary<string, IProperty> DictionaryOfProperties { get; set; }

        public virtual IEnumerable<IProperty> Properties
        {
            get
            {
                // Lazy projection; ConcurrentDictionary's enumerator does not throw when entries
                // change during the walk.
                return DictionaryOfProperties.Select(o => o.Value);
            }
        }

        public IPropertyFactory PropertyFactory { get; private set; }
        public ICultureInfoProvider CultureInfoProvider { get; private set; }

        public void AddProperty(IProperty property)
        {
            DictionaryOfProperties[property.Key] = property;
        }

        public IProperty GetProperty(string key)
        {
            if (DictionaryOfProperties.ContainsKey(key))
                return DictionaryOfProperties[key];
            return null;
        }

        public virtual JObject ToJObject()
        {
            JObject obj = new JObject();

            foreach (IProperty prop in Properties) {
                // A JProperty value becomes a one-member object under the key, another JToken is
                // used as it is, and anything else goes through JToken.FromObject. A null value is
                // written as JSON null rather than being omitted.
                if ((object)prop.Value != null) {
                    if (prop.Value is JProperty) {
                        obj[prop.Key] = new JObject(prop.Value);
                    }
                    else if (prop.Value is JToken) {
                        obj[prop.Key] = (JToken)prop.Value;
                    }
                    else {
                        obj[prop.Key] = JToken.FromObject(prop.Value);
                    }
                }
                else {
                    obj[prop.Key] = null;
                }

            }

            return obj;
        }
        public string GetPropertyValueAsString(string key) {
            var prop = GetProperty(key);
            if (prop == null)
                return null;
            // Uses the provider's Default culture, or null when there is no provider.
            return prop.ValueToString(CultureInfoProvider==null ? null : CultureInfoProvider.Default,null);
        }

        public void Clear() {
            // A new instance replaces the old one, so an enumeration already under way keeps
            // walking the old entries.
            DictionaryOfProperties = new ConcurrentDictionary<string, IProperty>();
        }
        public int Count { get { return DictionaryOfProperties.Count; } }
        protected virtual void InitializeProperties() {
        }
        public void BeginInit() {
            InitializeProperties();
        }
        public void EndInit() {
        }

        public bool HasProperty(string key) {
            return GetProperty(key) != null;
        }

        /// <summary>
        /// Properties from the source replace any existing entries with the same key.
        /// </summary>
        public void AddProperties(IPropertyList propertyList) {
            foreach (var prop in propertyList.Properties)
                AddProperty(prop);
        }
    }
}
