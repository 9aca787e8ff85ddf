using System;
using System.IO;

namespace ElviDex.Public.SdDtf
{
  public interface ISdDtfBuffer : ISdDtfBase, IEquatable<ISdDtfBuffer>
  {
    Stream Stream { get; }
    long ByteLength { get; }
    string Uri { get; }

    /// <summary>
    /// Appends another buffer to the stream of this one.
    /// </summary>
    /// <returns>The offset of the appended buffer.</returns>
    long Append(ISdDtfBuffer buf);

    /// <summary>
    /// Pads the buffer to the next multiple of the divisor.
    /// </summary>
    /// <returns>The number of bytes appended.</returns>
    uint FillToMultipleBytes(uint divisor);
  }
}
