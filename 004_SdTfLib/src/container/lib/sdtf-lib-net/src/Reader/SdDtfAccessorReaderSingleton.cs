/*
 * Accepts every token, casts it to a JObject and forwards it with the deserialization context to
 * the factory's accessor creation. Its priority is 0.
 */
using ElviDex.Public.SdDtf;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SdDtfAccessorReaderSingleton : ISdDtfAccessorReader
    {
        public int Priority { get { return 0; } }

        public ISdDtfAccessor Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            var jObj = jToken as JObject;
            return context.ComponentFactory.CreateAccessor(jObj, context);
        }

        /// <summary>
        /// Unconditionally true, so this reader accepts any token offered to it, including ones
        /// that are not objects.
        /// </summary>
        public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
        {
            return true;
        }
    }
}
