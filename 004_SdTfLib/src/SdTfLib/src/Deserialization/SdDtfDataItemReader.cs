/*
 * Fallback data-item reader: IsSupported accepts every token, and Create hands the object to the
 * context's factory. Priority 0 places it after the readers with priorities 10 and 20.
 */
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
  /// <summary>
  /// A mataDataItem corresponds directly to the JSON information
  /// </summary>
  public class SdDtfDataItemReaderSingleton : ISdDtfDataItemReader
  {
    public int Priority => 0;

    public ISdDtfDataItem Create(JToken jToken, ISdDtfDeserializationContext context)
    {
      var obj = jToken as JObject;
      return context.ComponentFactory.CreateDataItem(obj, context);
    }

    public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
    {
      return true;
    }
  }
}
