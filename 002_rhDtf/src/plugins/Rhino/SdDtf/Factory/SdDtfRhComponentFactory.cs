/*
 * Wraps a base component factory and forwards almost every creation request to it unchanged. Only
 * the two Rhino 3dm buffer view creators build objects here, and they pass each new view the asset
 * utilities given at construction. The shorter CreateSerializationContext overload calls the
 * longer one with a null file info, which then forwards as usual. As a result, the base factory's
 * behaviour decides what nearly every component returned from here looks like.
 */
using Rhino.Render;

using ElviDex.Common.Assets;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Rhino.SdDtf;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace ElviDex.Public.Rhino.SdDtf.Factory {
  /// <summary>
  /// Rhino specific SdDtf component factory.
  /// Replaces base classes for certain components by it's Rhino dependent equivalent.
  /// </summary>
  public class SdDtfRhComponentFactory : ISdDtfRhComponentFactory {

    /// <summary>
    /// Both collaborators are stored as given, with no null check, so a null base factory only
    /// shows up when a forwarding member first uses it.
    /// </summary>
    public SdDtfRhComponentFactory(ISdDtfComponentFactory baseComponentFactory, IAssetUtilities assetUtilities) {

      BaseComponentFactory = baseComponentFactory;
      AssetUtilities = assetUtilities;
    }

    #region private fields

    /// <summary>
    /// Every member except the two CreateRhino3dmBufferView overloads ends up calling this
    /// instance, directly or through another overload.
    /// </summary>
    private ISdDtfComponentFactory BaseComponentFactory { get; set; }
    /// <summary>
    /// Only the 3dm buffer view creators read this, and they pass it into each view they construct.
    /// </summary>
    private IAssetUtilities AssetUtilities { get; set; }

    #endregion


    #region ISdDtfComponentFactory implementation
    /// <summary>
    /// The accessor overloads differ only in whether an id is supplied; when it is left out, the
    /// base factory decides the id.
    /// </summary>
    public ISdDtfAccessor CreateAccessor(ISdDtfBufferView bufferView, string id) {
      return BaseComponentFactory.CreateAccessor(bufferView, id);
    }
    public ISdDtfAccessor CreateAccessor(ISdDtfBufferView bufferView) {
      return BaseComponentFactory.CreateAccessor(bufferView);
    }
    /// <summary>
    /// The JObject-plus-context overloads throughout this class form the read path: the parsed JSON
    /// and the shared deserialization context go to the base factory untouched.
    /// </summary>
    public ISdDtfAccessor CreateAccessor(JObject content, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateAccessor(content, context);
    }
    public ISdDtfAsset CreateAsset(IEnumerable<ISdDtfChunk> chunks) {
      return BaseComponentFactory.CreateAsset(chunks);
    }
    public ISdDtfAsset CreateAsset(JObject content, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateAsset(content, context);
    }
    /// <summary>
    /// Bitmap buffer views also come from the base factory; only 3dm views get a type built in this
    /// class.
    /// </summary>
    public IBitmapSdDtfBufferView CreateBitmapBufferView(Bitmap bitmap) {
      return BaseComponentFactory.CreateBitmapBufferView(bitmap);
    }
    public IBitmapSdDtfBufferView CreateBitmapBufferView(JObject content, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateBitmapBufferView(content, context);
    }
    /// <summary>
    /// The stream is handed on as is; this wrapper neither reads it nor keeps a reference to it.
    /// </summary>
    public ISdDtfBuffer CreateBuffer(Stream stream) {
      return BaseComponentFactory.CreateBuffer(stream);
    }
    public ISdDtfBuffer CreateBuffer(JObject content, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateBuffer(content, context);
    }
    /// <summary>
    /// No range check on byteOffset or byteLength is done here; both reach the base factory exactly
    /// as given.
    /// </summary>
    public ISdDtfBufferView CreateBufferView(ISdDtfBuffer buffer, long byteOffset, long byteLength, string contentType, string contentEncoding, string name) {
      return BaseComponentFactory.CreateBufferView(buffer, byteOffset, byteLength, contentType, contentEncoding, name);
    }
    public ISdDtfBufferView CreateBufferView(JObject content, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateBufferView(content, context);
    }
    /// <summary>
    /// Chunks take the same name, child nodes, data items, type hint and attributes as nodes do
    /// further below.
    /// </summary>
    public ISdDtfChunk CreateChunk(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) {
      return BaseComponentFactory.CreateChunk(name, nodes, items, typeHint, attributes);
    }
    public ISdDtfChunk CreateChunk(JObject content, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateChunk(content, context);
    }
    /// <summary>
    /// The three data item overloads cover an accessor-backed value, an in-memory value and parsed
    /// JSON, and each one is forwarded.
    /// </summary>
    public ISdDtfDataItem CreateDataItem(ISdDtfAccessor accessor, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) {
      return BaseComponentFactory.CreateDataItem(accessor, typeHint, attributes);
    }
    public ISdDtfDataItem CreateDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) {
      return BaseComponentFactory.CreateDataItem(value, typeHint, attributes);
    }
    public ISdDtfDataItem CreateDataItem(JObject content, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateDataItem(content, context);
    }
    /// <summary>
    /// The binary buffer stream is forwarded, so any reading of it happens in the base factory.
    /// </summary>
    public ISdDtfDeserializationContext CreateDeserializationContext(Stream binarySdDtfBuffer) {
      return BaseComponentFactory.CreateDeserializationContext(binarySdDtfBuffer);
    }
    /// <summary>
    /// The converter comes straight from the base factory with both contexts, and this wrapper adds
    /// nothing to it.
    /// </summary>
    public JsonConverter CreateJsonConverter(ISdDtfDeserializationContext deserializationContext, ISdDtfSerializationContext serializationContext) {
      return BaseComponentFactory.CreateJsonConverter(deserializationContext, serializationContext);
    }
    public ISdDtfNode CreateNode(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) {
      return BaseComponentFactory.CreateNode(name, nodes, items, typeHint, attributes);
    }
    public ISdDtfNode CreateNode(JObject content, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateNode(content, context);
    }
    /// <summary>
    /// System primitive items are forwarded like general data items, but they return the narrower
    /// item interface.
    /// </summary>
    public ISystemPrimitiveSdDtfDataItem CreateSystemPrimitiveDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) {
      return BaseComponentFactory.CreateSystemPrimitiveDataItem(value, typeHint, attributes);
    }
    public ISystemPrimitiveSdDtfDataItem CreateSystemPrimitiveDataItem(JObject content, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateSystemPrimitiveDataItem(content, context);
    }


    #endregion

    #region ISdDtfRhComponentFactory implementation
    /// <summary>
    /// Wraps an existing buffer view, which supplies the underlying data, together with the stored
    /// asset utilities.
    /// </summary>
    public IRhino3dmSdDtfBufferView CreateRhino3dmBufferView(ISdDtfBufferView baseBufferView) {

      return new Rhino3dmSdDtfBufferView(baseBufferView, AssetUtilities);
    }

    /// <summary>
    /// Builds the 3dm view from its JSON description and the deserialization context, again passing
    /// in the stored asset utilities.
    /// </summary>
    public IRhino3dmSdDtfBufferView CreateRhino3dmBufferView(JObject content, ISdDtfDeserializationContext context) {

      return new Rhino3dmSdDtfBufferView(content, context, AssetUtilities);
    }

    /// <summary>
    /// fileInfo is forwarded as given, including the null that the two-argument overload passes in.
    /// </summary>
    public ISdDtfSerializationContext CreateSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options, ISdtfFileInfo fileInfo) {
      return BaseComponentFactory.CreateSerializationContext(asset, options, fileInfo);
    }

    /// <summary>
    /// Returns writable options from the base factory; CreateSerializationContext takes the
    /// read-only interface.
    /// </summary>
    public ISdDtfSerializationOptionsReadWrite CreateSerializationOptions() {
      return BaseComponentFactory.CreateSerializationOptions();
    }

    /// <summary>
    /// A type hint is created from its name alone, for example "geometry.sphere" as used by the
    /// converters.
    /// </summary>
    public ISdDtfTypeHint CreateTypeHint(string name) {
      return BaseComponentFactory.CreateTypeHint(name);
    }
    public ISdDtfTypeHint CreateTypeHint(JObject content, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateTypeHint(content, context);
    }
    /// <summary>
    /// Attributes come either from JSON with a context or from a name-to-value dictionary, and both
    /// are forwarded.
    /// </summary>
    public ISdDtfAttributes CreateAttributes(JObject content, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateAttributes(content, context);
    }
    public ISdDtfAttributes CreateAttributes(IDictionary<string, object> attributes) {
      return BaseComponentFactory.CreateAttributes(attributes);
    }
    public IExtendedPrimitiveSdDtfDataItem CreateExtendedPrimitiveDataItem(object o, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) {
      return BaseComponentFactory.CreateExtendedPrimitiveDataItem(o, typeHint, attributes);
    }

    /// <summary>
    /// Unlike the other JSON overloads, this one takes an explicit type hint and attributes instead
    /// of a deserialization context.
    /// </summary>
    public IExtendedPrimitiveSdDtfDataItem CreateExtendedPrimitiveDataItem(JObject content, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) {

      return BaseComponentFactory.CreateExtendedPrimitiveDataItem(content, typeHint, attributes);
    }

    public ISdDtfDataItem CreateNullDataItem() {
      return BaseComponentFactory.CreateNullDataItem();
    }

    /// <summary>
    /// The overload that takes a data item passes it to the base factory, which decides how it is
    /// used.
    /// </summary>
    public ISdDtfDataItem CreateNullDataItem(ISdDtfDataItem dataItem) {
      return BaseComponentFactory.CreateNullDataItem(dataItem);
    }

    public ISdtfFileInfo CreateFileInfo(string generatorName, string copyright) {
      return BaseComponentFactory.CreateFileInfo(generatorName, copyright);
    }

    public ISdtfFileInfo CreateFileInfo(JObject jObj, ISdDtfDeserializationContext context) {
      return BaseComponentFactory.CreateFileInfo(jObj, context);
    }

    public ISdDtfSerializationContext CreateSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options) {
      // Passing null for fileInfo routes through the three-argument overload, so both overloads
      // create their context in the base factory.
      return CreateSerializationContext(asset, options, null);
    }

    #endregion
  }
}
