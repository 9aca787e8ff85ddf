using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Common.Utilities
{
    /// <summary>
    /// Utility functions for ElviDex.Newtonsoft.Json tokens (DalraDor's NewtonsoftJsonUtils does the same for plain Newtonsoft.Json).
    /// </summary>
    public static class SdNewtonsoftJsonUtils
    {
        /// <summary>
        /// Recursively removes properties with an "undefined" type from a JToken object,
        /// and replaces any "undefined" values in JArrays with null.
        /// </summary>
        /// <param name="token">The input JToken object.</param>
        /// <param name="clone">Whether to copy the original JToken object, or modify it in place.</param>
        /// <returns>The modified JToken object.</returns>
        public static JToken RemoveOrReplaceUndefined(this JToken token, bool clone = false)
        {
            token = clone ? token.DeepClone() : token;
            switch (token)
            {
                case JObject obj:
                    foreach (var property in obj.Properties().ToList())
                    {
                        if (property.Value.Type == JTokenType.Undefined)
                        {
                            property.Remove();
                        }
                        else
                        {
                            RemoveOrReplaceUndefined(property.Value);
                        }
                    }
                    break;
                case JArray array:
                    for (var i = 0; i < array.Count; i++)
                    {
                        if (array[i]?.Type == JTokenType.Undefined)
                        {
                            array[i] = JValue.CreateNull();
                        }
                        else if (array[i] != null)
                        {
                            RemoveOrReplaceUndefined(array[i]);
                        }
                    }
                    break;
            }
            return token;
        }
    }
}
