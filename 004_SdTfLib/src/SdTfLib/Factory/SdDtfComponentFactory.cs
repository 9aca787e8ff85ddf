/*
 * Builds every SdDtf component behind its interface, mostly in two flavours: from in-memory values
 * when writing, and from a parsed JObject plus a deserialization context when reading. Three
 * injected dependencies are stored once and passed on only to the components that take them. The
 * factory also hands itself to new serialization and deserialization contexts, so work started in
 * a context can reach the same factory. Apart from those dependencies it keeps no state, so each
 * call returns a new object and calls can come in any order.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Common.Assets;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.CustomTypes;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace ElviDex.Public.SdDtf.Factory
{

  /// <summary>
  /// Each Create method is a one-line constructor call, so the matching component's constructor
  /// sets the rules for null or malformed input.
  /// </summary>
  public class SdDtfComponentFactory : ISdDtfComponentFactory
  {
    /// <summary>
    /// Each dependency is only handed on: the deserializer to every JSON converter, the converter
    /// helper to every extended primitive item, and the asset utilities to every serialization
    /// context.
    /// </summary>
    public SdDtfComponentFactory(
      ISdDtfDeserializer sdDtfDeserializer,
      IPrimitiveConverterHelper primitiveConverterHelper,
      IAssetUtilities assetUtilities
      )
    {
      SdDtfDeserializer = sdDtfDeserializer;
      PrimitiveConverterHelper = primitiveConverterHelper;
      AssetUtilities = assetUtilities;
    }

    ISdDtfDeserializer SdDtfDeserializer { get; set; }
    IPrimitiveConverterHelper PrimitiveConverterHelper { get; set; }
    IAssetUtilities AssetUtilities { get; set; }


    public ISdDtfAccessor CreateAccessor(ISdDtfBufferView bufferView, string id)
    {
      return new SdDtfAccessor(bufferView, id);
    }

    public ISdDtfAccessor CreateAccessor(ISdDtfBufferView bufferView)
    {
      return new SdDtfAccessor(bufferView);
    }

    public ISdDtfAsset CreateAsset(IEnumerable<ISdDtfChunk> chunks)
    {
      return new SdDtfAsset(chunks);
    }

    public ISdDtfAsset CreateAsset(JObject content, ISdDtfDeserializationContext context)
    {
      return new SdDtfAsset(content, context);
    }

    public IBitmapSdDtfBufferView CreateBitmapBufferView(Bitmap bitmap)
    {
      return new BitmapSdDtfBufferView(bitmap);
    }

    public ISdDtfBuffer CreateBuffer(Stream stream)
    {
      return new SdDtfBuffer(stream);
    }

    public ISdDtfBufferView CreateBufferView(ISdDtfBuffer buffer, long byteOffset, long byteLength, string contentType, string contentEncoding, string name)
    {
      return new SdDtfBufferView(buffer, byteOffset, byteLength, contentType, contentEncoding, name);
    }

    public ISdDtfBufferView CreateBufferView(JObject content, ISdDtfDeserializationContext context)
    {
      return new SdDtfBufferView(content, context);
    }

    public ISdDtfDataItem CreateDataItem(ISdDtfAccessor accessor, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes)
    {
      return new SdDtfDataItem(accessor, typeHint, attributes);
    }

    public ISdDtfDataItem CreateDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) 
    {
      return new SdDtfDataItem(value, typeHint, attributes);
    }

    /// <summary>
    /// Besides the stream, the context receives this factory, so reading that goes through the
    /// context builds its components with these same dependencies.
    /// </summary>
    public ISdDtfDeserializationContext CreateDeserializationContext(Stream binarySdDtfBuffer)
    {
      return new SdDtfDeserializationContext(binarySdDtfBuffer, this);
    }

    public ISystemPrimitiveSdDtfDataItem CreateSystemPrimitiveDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes)
    {
      return new SystemPrimitiveSdDtfDataItem(value, typeHint, attributes);
    }

    public ISystemPrimitiveSdDtfDataItem CreateSystemPrimitiveDataItem(JObject content, ISdDtfDeserializationContext context)
    {
      return new SystemPrimitiveSdDtfDataItem(content, context);
    }

    /// <summary>
    /// Extended primitive items are the only data items given the converter helper, whose lookups
    /// choose a converter by the value's type or by the type hint name.
    /// </summary>
    public IExtendedPrimitiveSdDtfDataItem CreateExtendedPrimitiveDataItem(object o, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes)
    {
      return new ExtendedPrimitiveSdDtfDataItem(o, typeHint, attributes, PrimitiveConverterHelper);
    }

    /// <summary>
    /// Unlike the other JObject overloads, this one takes no deserialization context; the type hint
    /// and attributes are passed in separately.
    /// </summary>
    public IExtendedPrimitiveSdDtfDataItem CreateExtendedPrimitiveDataItem(JObject content, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes)
    {
      return new ExtendedPrimitiveSdDtfDataItem(content, typeHint, attributes, PrimitiveConverterHelper);
    }

    public ISdDtfChunk CreateChunk(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes)
    {
      return new SdDtfChunk(name, nodes, items, typeHint, attributes);
    }

    /// <summary>
    /// Each call returns a new converter bound to the given pair of contexts; only the injected
    /// deserializer is shared between converters.
    /// </summary>
    public JsonConverter CreateJsonConverter(ISdDtfDeserializationContext deserializationContext, ISdDtfSerializationContext serializationContext)
    {
      return new SdDtfJsonConverter(SdDtfDeserializer, deserializationContext, serializationContext);
    }

    public ISdDtfNode CreateNode(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes)
    {
      return new SdDtfNode(name, nodes, items, typeHint, attributes);
    }

    /// <summary>
    /// Shorthand for the three-argument overload, with null for the file info.
    /// </summary>
    public ISdDtfSerializationContext CreateSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options)
    {
      return CreateSerializationContext(asset, options, null);
    }
    public ISdDtfSerializationContext CreateSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options, ISdtfFileInfo fileInfo)
    {
      // Alongside the asset, options and file info, the context gets this factory and the asset
      // utilities.
      return new SdDtfSerializationContext(asset, options, fileInfo, this, AssetUtilities);

    }

    public ISdDtfSerializationOptionsReadWrite CreateSerializationOptions()
    {
      // The default text is the year, then " (c) ", then a fixed holder name.
      var copyright = GetDefaultCopyrightString();
      return CreateSerializationOptions(copyright);
    }

    /// <summary>
    /// DateTime.Now is read on every call, so the year is the local year at the moment the options
    /// are created and is not fixed at startup.
    /// </summary>
    private string GetDefaultCopyrightString()
    {
      return $"{DateTime.Now.Year} (c) ElviDex GmbH";
    }

    public ISdDtfSerializationOptionsReadWrite CreateSerializationOptions(string copywrite)
    {
      return new SdDtfSerializationOptions(copywrite);
    }

    public ISdDtfTypeHint CreateTypeHint(string name)
    {
      return new SdDtfTypeHint(name);
    }

    public ISdDtfBuffer CreateBuffer(JObject content, ISdDtfDeserializationContext context)
    {
      return new SdDtfBuffer(content, context);
    }

    public IBitmapSdDtfBufferView CreateBitmapBufferView(JObject content, ISdDtfDeserializationContext context)
    {
      return new BitmapSdDtfBufferView(content, context);
    }

    public ISdDtfAccessor CreateAccessor(JObject content, ISdDtfDeserializationContext context)
    {
      return new SdDtfAccessor(content, context);
    }

    public ISdDtfTypeHint CreateTypeHint(JObject content, ISdDtfDeserializationContext context)
    {
      return new SdDtfTypeHint(content, context);
    }

    public ISdDtfDataItem CreateDataItem(JObject content, ISdDtfDeserializationContext context)
    {
      return new SdDtfDataItem(content, context);
    }

    public ISdDtfNode CreateNode(JObject content, ISdDtfDeserializationContext context)
    {
      return new SdDtfNode(content, context);
    }

    public ISdDtfChunk CreateChunk(JObject content, ISdDtfDeserializationContext context)
    {
      return new SdDtfChunk(content, context);
    }

    public ISdDtfAttributes CreateAttributes(JObject jObj, ISdDtfDeserializationContext context)
    {
      return new SdDtfAttributes(jObj, context);
    }

    public ISdDtfAttributes CreateAttributes(IDictionary<string, object> attributes)
    {
      return new SdDtfAttributes(attributes);
    }

    public ISdDtfDataItem CreateNullDataItem()
    {
      // The default null item gets a new type hint named "null"; the next overload builds its null
      // item from an existing data item instead.
      return new NullSdDtfDataItem(CreateTypeHint("null"));
    }

    public ISdDtfDataItem CreateNullDataItem(ISdDtfDataItem dataItem)
    {
      return new NullSdDtfDataItem(dataItem);
    }

    public ISdtfFileInfo CreateFileInfo(string generatorName, string copyright)
    {
      return new SdtfFileInfo(generatorName, copyright);
    }

    public ISdtfFileInfo CreateFileInfo(JObject jObj, ISdDtfDeserializationContext context)
    {
      return new SdtfFileInfo(jObj, context);
    }
  }
}
