/*
 * Holds the state shared while one asset is read. The binary payload stream and component factory
 * are fixed at construction, and the settable lists hold components that have already been read.
 * Readers look items up by position, so a data item with typeHint 2 means TypeHints.ElementAt(2).
 * Each list must therefore be set before any item that indexes into it is read.
 */
using System.Collections.Generic;
using System.IO;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Reader
{
  internal class SdDtfDeserializationContext : ISdDtfDeserializationContext
  {
    public SdDtfDeserializationContext(Stream binarySdDtfBuffer, ISdDtfComponentFactory componentFactory)
    {
      BinarySdDtfBuffer = binarySdDtfBuffer;
      ComponentFactory = componentFactory;
    }

    public IEnumerable<ISdDtfChunk> Chunks { get; set; }
    public IEnumerable<ISdDtfNode> Nodes { get; set; }
    public IEnumerable<ISdDtfDataItem> Items { get; set; }
    public IEnumerable<ISdDtfAccessor> Accessors { get; set; }
    public IEnumerable<ISdDtfBufferView> BufferViews { get; set; }
    public IEnumerable<ISdDtfBuffer> Buffers { get; set; }
    public IEnumerable<ISdDtfTypeHint> TypeHints { get; set; }
    public IEnumerable<ISdDtfAttributes> Attributes { get; set; }
    public Stream BinarySdDtfBuffer { get; private set; }
    public ISdDtfComponentFactory ComponentFactory { get; private set; }
  }
}
