/*
 * Declares creation of single properties, either per value type or from a JSON token with an
 * explicit PropertyType. It also creates property lists that are empty or start from one property,
 * a sequence, a JSON object or a JSON string.
 */
using ElviDex.Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ElviDex.Public.Misc
{
    public interface IPropertyFactory
    {
        IProperty Create(string key, object value);
        IProperty Integer(string key, int value);
        IProperty Long(string key, long value);
        IProperty Double(string key, double value);
        IProperty Boolean(string key, bool value);
        IProperty String(string key, string value);
        IProperty Object(string key, object value);
        IProperty Null(string key);
        IProperty FromJToken(string key, JToken token, PropertyType type);

        IPropertyList PropertyList();
        IPropertyList PropertyList(IProperty property);
        IPropertyList PropertyList(IEnumerable<IProperty> properties);
        IPropertyList PropertyList(JObject jobj);
        IPropertyList PropertyList(string json);
    }
}
