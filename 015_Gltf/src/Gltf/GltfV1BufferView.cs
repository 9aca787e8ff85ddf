using ElviDex.Newtonsoft.Json.Linq;
using System;

namespace ElviDex.Public.Gltf
{
    public enum GltfBufferViewTarget
    {
        NONE = 0,
        ARRAY_BUFFER = 34962,
        ELEMENT_ARRAY_BUFFER = 34963,
    }

    public interface IGltfV1BufferView : IGltfV1Base
    {
        IGltfV1Buffer Buffer { get; }
        void ReplaceBuffer(IGltfV1Buffer newBuffer, long additionalByteOffset);
        /// <summary>
        /// The offset into the buffer in bytes
        /// </summary>
        long ByteOffset { get; }
        /// <summary>
        /// The lenght of the bufferView in bytes
        /// </summary>
        long ByteLength { get; }
        GltfBufferViewTarget Target { get; }
    }
}
