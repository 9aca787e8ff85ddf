/*
 * An sdTF asset: its chunks and the top-level lists of all components, which can be written as
 * binary or JSON sdTF, loaded from JSON with a binary buffer, and searched for chunks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
  public interface ISdDtfAsset : ISdDtfBase, IDisposable
  {
    IEnumerable<ISdDtfChunk> Chunks { get; }
    IEnumerable<ISdDtfNode> Nodes { get; }
    IEnumerable<ISdDtfDataItem> Items { get; }
    IEnumerable<ISdDtfAccessor> Accessors { get; }
    IEnumerable<ISdDtfBufferView> BufferViews { get; }
    IEnumerable<ISdDtfBuffer> Buffers { get; }
    IEnumerable<ISdDtfTypeHint> TypeHints { get; }
    IEnumerable<ISdDtfAttributes> Attributes { get; }
    ISdtfFileInfo FileInfo { get; }
    bool CacheToplevelProperties { get; }

    bool MergeBuffers();
    /// <summary>
    /// The overloads with fileInfo take file info in addition to the options, which can also carry
    /// one.
    /// </summary>
    Stream CreateBinarySdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory);
    Stream CreateBinarySdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory, ISdtfFileInfo fileInfo);
    string CreateJsonSdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory);
    string CreateJsonSdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory, ISdtfFileInfo fileInfo);
    ISdDtfAsset LoadFromJObject(JObject content, Stream binarySdDtfBuffer, ISdDtfComponentFactory componentFactory);

    /// <summary>
    /// Finds a chunk by its name, also checking attributes when asked.
    /// </summary>
    bool TryGetChunkByName(string name, bool checkAttributes, out ISdDtfChunk foundChunk);
    bool TryGetChunkByAttribute(string key, string value, out ISdDtfChunk foundChunk);
    /// <summary>
    /// Picks a chunk from parsed and default ids and names.
    /// </summary>
    bool TryGetChunkBySelectionLogic(string chunkIdParsed, string chunkNameParsed, string chunkIdDefault, string chunkNameDefault, out ISdDtfChunk foundChunk);
    int ClearToplevelPropertyCache();
  }
}
