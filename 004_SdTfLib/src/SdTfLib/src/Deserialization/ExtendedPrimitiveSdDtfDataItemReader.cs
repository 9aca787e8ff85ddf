/*
 * Builds data items whose type hint a primitive converter can handle. IsSupported treats the
 * item's integer "typeHint" as an index into the context's type hints and asks the converter
 * helper whether that hint is supported. Create resolves the attributes, given either inline or as
 * an index into the context, then passes the object, type hint and attributes to the component
 * factory. ResolveLateDependencies must run before Create, because it supplies the attribute
 * readers that Create searches.
 */
using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using ElviDex.Common.Container;

namespace ElviDex.Public.SdDtf.Reader
{
  public class ExtendedPrimitiveSdDtfDataItemReaderSingleton : ISdDtfDataItemReader, INeedsLateDependencyResolving
  {
    public ExtendedPrimitiveSdDtfDataItemReaderSingleton(IPrimitiveConverterHelper primitiveConverterHelper, ISdDtfComponentFactory componentFactory)
    {
      PrimitiveConverterHelper = primitiveConverterHelper;
      ComponentFactory = componentFactory;
    }

    private IPrimitiveConverterHelper PrimitiveConverterHelper { get; set; }
    private ISdDtfComponentFactory ComponentFactory { get; set; }

    /// <summary>
    /// This is the highest priority among the data-item readers here (20, against 10 and 0). When
    /// readers are sorted in descending order, this one is asked first.
    /// </summary>
    public int Priority => 20;

    private IEnumerable<ISdDtfDataItemReader> DataItemReaders { get; set; }
    private IEnumerable<ISdDtfAttributeReader> AttributeReaders { get; set; }

    public ISdDtfDataItem Create(JToken jToken, ISdDtfDeserializationContext context)
    {
      var obj = jToken as JObject;
      ISdDtfAttributes Attributes = null;
      JToken attValue = null;
      // An inline attributes object is read by the first attribute reader that accepts it, and the
      // list is sorted by priority. If no reader accepts it, Attributes stays null and the item is
      // built without attributes.
      if (obj.TryGetValue("attributes", out attValue) && attValue.Type == JTokenType.Object)
      {
        var attObj = attValue as JObject;
        var curReader = AttributeReaders.Where(ar => ar.IsSupported(attObj, context)).FirstOrDefault();
        if (curReader != null)
        {
          Attributes = curReader.Create(attObj, context);
        }
      }
      else if (obj.TryGetValue("attributes", out attValue) && attValue.Type == JTokenType.Integer)
      {
        var value = (int)attValue;
        // An integer refers to an attribute set that has already been read, by its position in
        // context.Attributes.
        Attributes = context.Attributes.ElementAt(value);
      }

      {
        JToken jTypeHint;
        if (obj.TryGetValue("typeHint", out jTypeHint) && jTypeHint.Type == JTokenType.Integer)
        {
          var value = (int)jTypeHint;
          // Create returns null if the index falls outside 0..Count-1, or if typeHint is missing
          // or not an integer.
          if (value >= 0 && value < context.TypeHints.Count())
          {
            var typeHint = context.TypeHints.ElementAt(value);
            return ComponentFactory.CreateExtendedPrimitiveDataItem(obj, typeHint, Attributes);
          }
        }
      }
      return null;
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
          if (value >= 0 && value < context.TypeHints.Count())
          {
            var typeHint = context.TypeHints.ElementAt(value);
            return PrimitiveConverterHelper.IsSupported(typeHint);
          }
        }
      }
      return false;
    }

    public void ResolveLateDependencies(IIocContainer container)
    {
      // Both lists are sorted with the highest Priority first. Each attribute reader is then
      // handed the sorted data-item readers.
      DataItemReaders = container.ResolveAll<ISdDtfDataItemReader>().OrderByDescending(r => r.Priority);
      AttributeReaders = container.ResolveAll<ISdDtfAttributeReader>().OrderByDescending(r => r.Priority);
      foreach (var ar in AttributeReaders)
      {
        ar.SetDataItemReaders(DataItemReaders);
      }
    }
  }
}
