/*
 * Bundles JSON settings for DynamoDB-bound property data: the serializer omits nulls, writes
 * unindented output and clamps doubles through one shared converter, whose clamp is also exposed
 * directly. Filter strips empty-named properties from a token tree.
 */
using System.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Misc
{
    public class PropertySerializationSettingsDynamoDb : IPropertySerializationSettings
    {
        public PropertySerializationSettingsDynamoDb()
        {
            DynamoDbNumberRangeJsonConverter = new DynamoDbNumberRangeJsonConverter();

            JsonSerializerSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.None, Converters = { DynamoDbNumberRangeJsonConverter } };
        }

        public DynamoDbNumberRangeJsonConverter DynamoDbNumberRangeJsonConverter { get; private set; }
        public JsonSerializerSettings JsonSerializerSettings { get; private set; }

        public double ClampDouble(double d)
        {
            return DynamoDbNumberRangeJsonConverter.ClampDouble(d);
        }

        public void Filter(JToken token)
        {
            if (token is JObject tokenAsObj)
            {
                // ToList snapshots the matches, because removing properties while enumerating them
                // would throw; null or empty names are dropped at this level before the recursion
                // below.
                foreach (var p in tokenAsObj.Properties().Where(p => string.IsNullOrEmpty(p.Name)).ToList())
                    p.Remove();

                foreach (var p in tokenAsObj.Properties())
                    Filter(p.Value);

                return;
            }
            else if (token is JArray tokenAsArray)
            {
                // Array items are recursed into; other token kinds are left as they are.
                foreach (var jt in tokenAsArray)
                    Filter(jt);
            }
        }
    }
}
