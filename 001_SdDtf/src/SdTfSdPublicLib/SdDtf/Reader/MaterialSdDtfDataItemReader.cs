/*
 * Recognises serialized JSON entries that describe a material and rebuilds them as
 * MaterialSdDtfDataItem objects; IsSupported decides by the entry's type hint, and Create passes
 * the token, the context and the material factory to the item.
 */
using ElviDex.Public.Material;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using System.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
  public class MaterialSdDtfDataItemReader : IMaterialSdDtfDataItemReader
  {
    public MaterialSdDtfDataItemReader(ElviDex.Public.Material.IMaterialFactory materialFactory)
    {
      MaterialFactory = materialFactory;
    }

    public int Priority
    {
      get
      {
        return 10;
      }
    }

    private ElviDex.Public.Material.IMaterialFactory MaterialFactory
    {
      get;
      set;
    }

    public ISdDtfDataItem Create(JToken jObject, ISdDtfDeserializationContext deserializationContext)
    {
      return new MaterialSdDtfDataItem(jObject, deserializationContext, MaterialFactory);
    }

    public bool IsSupported(JToken obj, ISdDtfDeserializationContext context)
    {
      JObject jObject = obj as JObject;
      if (jObject == null)
        return false;

      JToken typeHint;
      if (jObject.TryGetValue("typeHint", out typeHint) && typeHint.Type == JTokenType.Integer)
      {
        var th = typeHint.Value<int>();
        // The integer typeHint is an index into the context's type hint list: with three hints, 2
        // checks the third entry's name, while 3 or -1 fall through to false.
        if (th >= 0 && th < context.TypeHints.Count())
          return context.TypeHints.ElementAt(th).Name == MaterialSdDtfDataItem.MATERIAL_TYPEHINT;
      }

      return false;
    }
  }
}
