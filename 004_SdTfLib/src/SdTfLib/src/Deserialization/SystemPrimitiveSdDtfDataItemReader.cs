/*
 * Data-item reader at priority 10. It accepts items whose integer "typeHint" indexes an existing
 * context type hint that SystemPrimitiveSdDtfDataItem.TryGetPrimitiveType recognises. Create
 * passes the object and context straight to the factory.
 */
using System;
using System.Linq;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
  public class SystemPrimitiveSdDtfDataItemReaderSingleton : ISdDtfDataItemReader
  {
    public int Priority => 10;

    public ISdDtfDataItem Create(JToken jToken, ISdDtfDeserializationContext context)
    {
      var obj = jToken as JObject;
      return context.ComponentFactory.CreateSystemPrimitiveDataItem(obj, context);
    }

    public bool IsSupported(JToken jToken, ISdDtfDeserializationContext context)
    {
      var obj = jToken as JObject;
      if (obj == null)
      {
        return false;
      }

      {
        JToken jTypeHint;
        if (obj.TryGetValue("typeHint", out jTypeHint) && jTypeHint.Type == JTokenType.Integer)
        {
          var value = (int)jTypeHint;
          // A missing, non-integer or out-of-range typeHint makes IsSupported return false.
          if (value >= 0 && value < context.TypeHints.Count())
          {
            var typeHint = context.TypeHints.ElementAt(value);

            // Only the success flag matters here; the resolved type is discarded.
            return SystemPrimitiveSdDtfDataItem.TryGetPrimitiveType(typeHint, out Type unused_type);
          }
        }
      }
      return false;
    }
  }
}
