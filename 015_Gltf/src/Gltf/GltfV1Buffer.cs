using ElviDex.Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace ElviDex.Public.Gltf
{
    public interface IGltfV1Buffer : IGltfV1Base
    {
        Stream Stream { get; }

        /// <summary>
        /// Appends the provided data to the stream of this buffer.
        /// </summary>
        /// <returns>The offset of the appended data.</returns>
        long Append(byte[] data, int offset, int count);

        /// <summary>
        /// Add additional bytes to the end of the buffer, so that its total length is the next multiple of the provided number.
        /// </summary>
        /// <returns>The length of padding.</returns>
        uint FillToMultipleBytes(uint divisor);        

        /// <summary>
        /// Appends another GltfBuffer to the stream of this buffer.
        /// </summary>
        /// <returns>The offset of the appended buffer.</returns>
        long Append(IGltfV1Buffer buf);

        long ByteLength { get; }
        string Uri { get; }
    }
}
