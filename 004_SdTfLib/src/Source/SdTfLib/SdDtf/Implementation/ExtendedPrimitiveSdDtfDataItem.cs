/*
 * Holds a value of a type beyond the built-in primitives and converts it to and from JSON through
 * an injected converter helper. Serialization writes the converted value, the type hint's index
 * and, when known, the attributes' serial. Loading picks the converter from the type hint.
 */
using System;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
  public class ExtendedPrimitiveSdDtfDataItem : SdDtfDataItem, IExtendedPrimitiveSdDtfDataItem
  {
    public Type Type
    {
      get
      {
        return Value?.GetType();
      }
    }
    public ExtendedPrimitiveSdDtfDataItem(object o, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes, IPrimitiveConverterHelper primitiveRhinoConverter) : base()
    {
      Value = o;
      TypeHint = typeHint;
      Attributes = attributes;
      PrimitiveConverter = primitiveRhinoConverter;
      InitializePropertyId();
    }
    
    IPrimitiveConverterHelper PrimitiveConverter
    {
      get;
      set;
    }
    /// <summary>
    /// TypeHint must be set before LoadFromJObject runs, because the converter is chosen from it.
    /// The deserialization context is not used, so null is passed.
    /// </summary>
    public ExtendedPrimitiveSdDtfDataItem(JObject content, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes, IPrimitiveConverterHelper primitiveRhinoConverter)
    {
      PrimitiveConverter = primitiveRhinoConverter;
      
      TypeHint = typeHint;
      Attributes = attributes;

      LoadFromJObject(content, null);
      InitializePropertyId();
    }
    public override JToken GetJson(ISdDtfSerializationContext serializationContext)
    {
      var jValue = PrimitiveConverter.CreateJTokenFromObject(this.Value);
      var typeHintSerial = serializationContext.Asset.TypeHints.IndexOf(this.TypeHint);
      // Attributes with a serial of zero or more use it directly; otherwise their index in the
      // asset's attribute list is used. A result of -1 (no attributes or not found) becomes null,
      // which NullValueHandling.Ignore drops from the output.
      var attributesSerial = this.Attributes == null
        ? -1
        : (Attributes.PropertyId == null || Attributes.PropertyId.Serial < 0)
          ? serializationContext.Asset.Attributes.IndexOf(this.Attributes)
          : Attributes.PropertyId.Serial;

      var jObject = JObject.FromObject(
        new
        {
          value = jValue,
          typeHint = typeHintSerial,
          attributes = attributesSerial < 0 ? (int?)null : attributesSerial
        },
        new JsonSerializer()
        {
          NullValueHandling = NullValueHandling.Ignore
        }
      );
      return jObject;
    }
    public override ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext deserializationContext)
    {
      var converter = PrimitiveConverter.FindConverterFromTypeHint(TypeHint);
      // A missing "value" key leaves Value unchanged.
      if (content.TryGetValue("value", out var jValue))
      {
        var value = converter.FromJson(jValue);
        Value = value;
      }
      return this;
    }
    /// <summary>
    /// The cast unboxes exactly, so reading a boxed int as long throws InvalidCastException.
    /// </summary>
    public T GetValue<T>()
    {
      return (T)Value;
    }
  }
}
