/*
 * The generic buffer-view reader. It accepts every token and delegates to the factory's plain
 * buffer-view creation. Its priority of 0 sits below the image-specific reader's 10.
 */
using ElviDex.Public.SdDtf;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SdDtfBufferViewReaderSingleton : ISdDtfBufferViewReader
    {
        public int Priority { get { return 0; } }

        public ISdDtfBufferView Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            var jObj = jToken as JObject;
            return context.ComponentFactory.CreateBufferView(jObj, context);
        }

        public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
        {
            return true;
        }
    }
}
