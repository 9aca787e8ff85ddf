/*
 * Accepts every token and hands it, cast to a JObject, to the context's component factory to build
 * an asset. Its priority is 0, and all construction logic sits in the factory.
 */
using ElviDex.Public.SdDtf;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.SdDtf.Reader
{
    public class SdDtfAssetReaderSingleton : ISdDtfAssetReader
    {
        public int Priority { get { return 0; } }

        public ISdDtfAsset Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            var jObj = jToken as JObject;
            return context.ComponentFactory.CreateAsset(jObj, context);
        }

        public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
        {
            return true;
        }
    }
}
