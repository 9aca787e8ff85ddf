/*
 * Catch-all node reader: IsSupported accepts every token, and Create lets the context's factory
 * build the node from the JSON object. Priority 0 places it after any node reader with a higher
 * priority.
 */
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
  /// <summary>
  /// A mataNode corresponds directly to the JSON information
  /// </summary>
  public class SdDtfNodeReaderSingleton : ISdDtfNodeReader
  {
    public int Priority => 0;

    public ISdDtfNode Create(JToken jToken, ISdDtfDeserializationContext context)
    {
      var obj = jToken as JObject;
      return context.ComponentFactory.CreateNode(obj, context);
    }

    public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
    {
      return true;
    }
  }
}
