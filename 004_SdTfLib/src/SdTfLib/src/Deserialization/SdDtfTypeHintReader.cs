/*
 * Catch-all type-hint reader: IsSupported accepts every token, and Create lets the context's
 * factory build the type hint from the JSON object. Priority 0 places it after any higher-priority
 * type-hint reader.
 */
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
  /// <summary>
  /// A mataTypeHint corresponds directly to the JSON information
  /// </summary>
  public class SdDtfTypeHintReaderSingleton : ISdDtfTypeHintReader
  {
    public int Priority => 0;

    public ISdDtfTypeHint Create(JToken jToken, ISdDtfDeserializationContext context)
    {
      var obj = jToken as JObject;
      return context.ComponentFactory.CreateTypeHint(obj, context);
    }

    public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
    {
      return true;
    }
  }
}
