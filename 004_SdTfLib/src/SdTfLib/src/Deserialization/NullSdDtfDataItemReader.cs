/*
 * Handles data items that have neither a "value" nor an "accessor". Create builds the ordinary
 * data item from the JSON through the factory, then wraps it as a null data item.
 */
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
  public class NullSdDtfDataItemReaderSingleton : ISdDtfDataItemReader
  {
    /// <summary>
    /// This shares priority 10 with the system-primitive reader. Readers with equal priority keep
    /// their container order, because OrderByDescending is a stable sort.
    /// </summary>
    public int Priority => 10;

    public ISdDtfDataItem Create(JToken jToken, ISdDtfDeserializationContext context)
    {
      var obj = jToken as JObject;
      var metaDataItem = context.ComponentFactory.CreateDataItem(obj, context);
      return context.ComponentFactory.CreateNullDataItem(metaDataItem);
    }

    public bool IsSupported(JToken obj, ISdDtfDeserializationContext deserializationContext)
    {
      var curObj = obj as JObject;
      if (curObj == null)
      {
        return false;
      }

      JToken jValue;
      return !curObj.TryGetValue("value", out jValue) && !curObj.TryGetValue("accessor", out jValue);
    }
  }
}
