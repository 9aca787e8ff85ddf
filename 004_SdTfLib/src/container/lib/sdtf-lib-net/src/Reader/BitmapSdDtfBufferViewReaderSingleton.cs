/*
 * Recognizes buffer-view JSON objects whose "contentType" begins with "image", ignoring case, and
 * passes them to the component factory's bitmap buffer-view creation. Its priority of 10 is higher
 * than the 0 reported by the generic buffer-view reader, which accepts every token.
 */
using System;
using ElviDex.Public.SdDtf;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.SdDtf.Reader
{
    public class BitmapSdDtfBufferViewReaderSingleton : ISdDtfBufferViewReader
    {
        public int Priority { get { return 10; } }

        public ISdDtfBufferView Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            // Create relies on IsSupported having accepted the token, which guarantees a JObject,
            // so the cast does not yield null here.
            var jObj = jToken as JObject;
            return context.ComponentFactory.CreateBitmapBufferView(jObj, context);
        }

        public bool IsSupported(JToken jToken, ISdDtfDeserializationContext deserializationContext)
        {
            var jObj = jToken as JObject;
            if (jObj == null)
                return false;

            // The check lowercases the value with invariant culture, so "Image/PNG" and
            // "image/jpeg" both match. An object with no "contentType" key, or one whose value
            // starts with anything else, is rejected.
            if (jObj.TryGetValue("contentType", out var jObj2))
                return jObj2.ToString().ToLowerInvariant().StartsWith("image");

            return false;
        }
    }
}
