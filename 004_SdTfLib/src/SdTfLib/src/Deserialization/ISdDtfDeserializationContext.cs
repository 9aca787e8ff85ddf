using System.Collections.Generic;
using System.IO;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Reader
{
  /// <summary>
  /// What has been read of an asset so far: the components refer to each other by index.
  /// </summary>
  public interface ISdDtfDeserializationContext
  {
    IEnumerable<ISdDtfChunk> Chunks { get; set; }
    IEnumerable<ISdDtfNode> Nodes { get; set; }
    IEnumerable<ISdDtfDataItem> Items { get; set; }
    IEnumerable<ISdDtfAccessor> Accessors { get; set; }
    IEnumerable<ISdDtfBufferView> BufferViews { get; set; }
    IEnumerable<ISdDtfBuffer> Buffers { get; set; }
    IEnumerable<ISdDtfTypeHint> TypeHints { get; set; }
    IEnumerable<ISdDtfAttributes> Attributes { get; set; }
    Stream BinarySdDtfBuffer { get; }
    ISdDtfComponentFactory ComponentFactory { get; }
  }
}
