/*
 * Creates every kind of sdTF component. Most members come in two forms: one builds a component
 * from values, as the asset builder does when it turns Grasshopper trees into chunks, and one
 * reads it from its JSON object with the deserialization context. The factory also makes the
 * serialization and deserialization contexts, write options, file info and the JSON converter used
 * with them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf.Factory
{
  /// <summary>
  /// Creates the sdTF components; shared by SdDtfComponentFactory and the Rhino component factory.
  /// </summary>
  public interface ISdDtfComponentFactory
  {
    /// <summary>
    /// The id names an object within the buffer view; the asset builder uses the overload without
    /// id for bitmap buffer views.
    /// </summary>
    ISdDtfAccessor CreateAccessor(ISdDtfBufferView bufferView, string id);
    ISdDtfAccessor CreateAccessor(ISdDtfBufferView bufferView);
    ISdDtfAccessor CreateAccessor(JObject content, ISdDtfDeserializationContext context);
    ISdDtfAsset CreateAsset(IEnumerable<ISdDtfChunk> chunks);
    ISdDtfAsset CreateAsset(JObject content, ISdDtfDeserializationContext context);
    IBitmapSdDtfBufferView CreateBitmapBufferView(Bitmap bitmap);
    IBitmapSdDtfBufferView CreateBitmapBufferView(JObject content, ISdDtfDeserializationContext context);
    ISdDtfBuffer CreateBuffer(Stream stream);
    ISdDtfBuffer CreateBuffer(JObject content, ISdDtfDeserializationContext context);
    /// <summary>
    /// The asset builder passes a null buffer with offset and length 0 for its 3dm buffer view,
    /// whose objects fill a buffer only when the asset is written.
    /// </summary>
    ISdDtfBufferView CreateBufferView(ISdDtfBuffer buffer, long byteOffset, long byteLength, string contentType, string contentEncoding, string name);
    ISdDtfBufferView CreateBufferView(JObject content, ISdDtfDeserializationContext context);
    /// <summary>
    /// A chunk can hold nodes and items directly; the asset builder gives nodes only, one per
    /// branch.
    /// </summary>
    ISdDtfChunk CreateChunk(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
    ISdDtfChunk CreateChunk(JObject content, ISdDtfDeserializationContext context);
    /// <summary>
    /// An item whose value lies in a buffer view reached through the accessor, as for bitmaps and
    /// geometry; the next overload takes the value itself.
    /// </summary>
    ISdDtfDataItem CreateDataItem(ISdDtfAccessor accessor, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
    ISdDtfDataItem CreateDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
    ISdDtfDataItem CreateDataItem(JObject content, ISdDtfDeserializationContext context);
    ISdDtfDeserializationContext CreateDeserializationContext(Stream binarySdDtfBuffer);
    JsonConverter CreateJsonConverter(ISdDtfDeserializationContext deserializationContext, ISdDtfSerializationContext serializationContext);
    ISdDtfNode CreateNode(string name, IEnumerable<ISdDtfNode> nodes, IEnumerable<ISdDtfDataItem> items, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
    ISdDtfNode CreateNode(JObject content, ISdDtfDeserializationContext context);
    ISystemPrimitiveSdDtfDataItem CreateSystemPrimitiveDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
    ISystemPrimitiveSdDtfDataItem CreateSystemPrimitiveDataItem(JObject content, ISdDtfDeserializationContext context);
    IExtendedPrimitiveSdDtfDataItem CreateExtendedPrimitiveDataItem(object o, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
    /// <summary>
    /// Unlike the other read overloads, this one gets the type hint and attributes already read,
    /// not the context.
    /// </summary>
    IExtendedPrimitiveSdDtfDataItem CreateExtendedPrimitiveDataItem(JObject content, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes);
    ISdDtfSerializationContext CreateSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options);
    ISdDtfSerializationContext CreateSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options, ISdtfFileInfo fileInfo);
    ISdDtfSerializationOptionsReadWrite CreateSerializationOptions();
    ISdDtfTypeHint CreateTypeHint(string name);
    ISdDtfTypeHint CreateTypeHint(JObject content, ISdDtfDeserializationContext context);
    ISdDtfAttributes CreateAttributes(JObject content, ISdDtfDeserializationContext context);
    ISdDtfAttributes CreateAttributes(IDictionary<string, object> attributes);
    /// <summary>
    /// The asset builder puts this item in a branch for null goo or a value no rule converts.
    /// </summary>
    ISdDtfDataItem CreateNullDataItem();
    ISdDtfDataItem CreateNullDataItem(ISdDtfDataItem dataItem);
    ISdtfFileInfo CreateFileInfo(string generatorName, string copyright);
    ISdtfFileInfo CreateFileInfo(JObject jObj, ISdDtfDeserializationContext context);
  }
}
