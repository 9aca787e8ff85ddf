/*
 * Declares conversion of an object into a JObject.
 */
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Misc
{
    public interface IJsonSerializable
    {
        JObject ToJObject();
    }
}
