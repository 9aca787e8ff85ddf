/*
 * Declares conversion of any object to a JSON token and back.
 */
using ElviDex.Newtonsoft.Json.Linq;
using System;

namespace ElviDex.Public.Misc
{
    public interface ISerializationUtilities
    {
        JToken Serialize(Object o);
        object Deserialize(JToken o);
    }
}
