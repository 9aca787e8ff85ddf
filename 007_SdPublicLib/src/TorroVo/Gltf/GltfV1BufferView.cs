using System;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// Class encapsulating specifics for GlTFv1 buffer views
  /// </summary>
  internal class GltfV1BufferView : GltfV1Base, IGltfV1BufferView
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="gltfV1Buffer">See <see cref="IGltfV1BufferView.Buffer" /></param>
    /// <param name="byteOffset">See <see cref="IGltfV1BufferView.ByteOffset" /></param>
    /// <param name="byteLength">See <see cref="IGltfV1BufferView.ByteLength" /></param>
    /// <param name="target">See <see cref="IGltfV1BufferView.Target" /></param>
    public GltfV1BufferView(IGltfV1Buffer gltfV1Buffer, long byteOffset, long byteLength, GltfBufferViewTarget target)
    {
      Id = new GltfV1PropertyId(defaultId: "bufferView");
      Buffer = gltfV1Buffer;
      ByteOffset = byteOffset;
      ByteLength = byteLength;
      Target = target;
    }

    /// <inheritdoc />
    public IGltfV1Buffer Buffer { get; private set; }

    /// <inheritdoc />
    public long ByteOffset { get; private set; }

    /// <inheritdoc />
    public long ByteLength { get; private set; }

    /// <inheritdoc />
    public GltfBufferViewTarget Target { get; private set; }

    /// <inheritdoc />
    public IGltfPropertyId Id { get; private set; }

    /// <inheritdoc />
    public void ReplaceBuffer(IGltfV1Buffer newBuffer, long additionalByteOffset)
    {
      Buffer = newBuffer;
      ByteOffset += additionalByteOffset;
    }

    /// <inheritdoc />
    public JObject ToJObject(IGltfBuilderOptions options)
    {
      object? target = null;
      if (Target != GltfBufferViewTarget.NONE)
      {
        target = Target;
      }

      return JObject.FromObject(new
      {
        buffer = ((IGltfV1Base)Buffer).Id.VersionSpecificRepresentation(options),
        byteLength = ByteLength,
        byteOffset = ByteOffset,
        target = target
      },
        new ElviDex.Newtonsoft.Json.JsonSerializer()
        {
          NullValueHandling = ElviDex.Newtonsoft.Json.NullValueHandling.Ignore
        }
      );
    }
  }
}
