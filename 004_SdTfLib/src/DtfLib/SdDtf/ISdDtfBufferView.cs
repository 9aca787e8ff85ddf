using System;
using System.IO;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
  public interface ISdDtfBufferView : ISdDtfBase, IEquatable<ISdDtfBufferView>
  {
    ISdDtfBuffer Buffer { get; }
    long ByteOffset { get; }
    long ByteLength { get; }
    string ContentType { get; }
    string ContentEncoding { get; }
    string Name { get; }

    object GetObjectInBufferView(string id);

    /// <summary>
    /// A buffer view that knows the objects of this one (e.g. the Rhino 3dm buffer view wrapping it).
    /// </summary>
    ISdDtfBufferView GetObjectInBufferViewDelegate { get; set; }

    /// <summary>
    /// Fills the buffer from the objects of the view before it is written.
    /// </summary>
    bool PrepareBuffer(ISdDtfSerializationContext serializationContext);

    void ReplaceBuffer(ISdDtfBuffer newBuffer, long additionalByteOffset);

    Stream GetBufferViewSubStream();
  }
}
