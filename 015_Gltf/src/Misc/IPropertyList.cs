/*
 * Declares a JSON-serializable collection of properties looked up by key, with add and clear
 * operations. It also exposes the property factory and culture provider that come with it.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Misc
{
    public interface IPropertyList : IJsonSerializable
    {
        void Clear();

        int Count { get; }
        IEnumerable<IProperty> Properties { get; }

        IProperty GetProperty(string key);
        bool HasProperty(string key);
        string GetPropertyValueAsString(string key);

        void AddProperty(IProperty property);
        void AddProperties(IPropertyList propertyList);

        IPropertyFactory PropertyFactory { get; }
        ICultureInfoProvider CultureInfoProvider { get; }
    }
}
