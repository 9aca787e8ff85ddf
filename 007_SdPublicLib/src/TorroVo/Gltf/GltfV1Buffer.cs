using System;
using System.IO;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// Class encapsulating specifics for GlTFv1 buffers
  /// </summary>
  internal class GltfV1Buffer : GltfV1Base, IGltfV1Buffer
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public GltfV1Buffer()
    {
      Id = new GltfV1PropertyId(defaultId: "buffer");
      Stream = new MemoryStream();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="stream">The stream to use as the storage for this buffer.</param>
    public GltfV1Buffer(Stream stream)
    {
      Id = new GltfV1PropertyId(defaultId: "buffer");
      Stream = stream;
    }

    /// <inheritdoc />
    public Stream Stream { get; private set; }

    /// <inheritdoc />
    public long ByteLength
    {
      get { return Stream.Length; }
    }

    /// <inheritdoc />
    public string Uri { get; private set; }

    /// <inheritdoc />
    public IGltfPropertyId Id { get; private set; }

    /// <inheritdoc />
    public long Append(IGltfV1Buffer buf)
    {
      var start = ByteLength;
      Stream.Seek(0, SeekOrigin.End);
      buf.Stream.Seek(0, SeekOrigin.Begin);
      buf.Stream.CopyTo(Stream);

      return start;
    }

    /// <inheritdoc />
    public long Append(byte[] data, int offset, int count)
    {
      var start = ByteLength;
      Stream.Seek(0, SeekOrigin.End);
      Stream.Write(data, offset, count);
      return start;
    }

    /// <inheritdoc />
    public uint FillToMultipleBytes(uint divisor)
    {
      var count = (uint)(divisor - ByteLength % divisor);
      if (count > 0 && count != divisor)
      {
        var buf = new byte[count];
        Append(buf, 0, (int)count);
      }
      return count;
    }

    /// <inheritdoc />
    public JObject ToJObject(IGltfBuilderOptions options)
    {
      return JObject.FromObject(new
      {
        byteLength = ByteLength,
        // glTF 1.0 requires a uri; KHR_binary_glTF's body buffer has "data:,"
        uri = Uri ?? (options.UseGlTFv1 ? "data:," : null)
      },
        new ElviDex.Newtonsoft.Json.JsonSerializer()
        {
          NullValueHandling = ElviDex.Newtonsoft.Json.NullValueHandling.Ignore
        }
      );
    }
  }
}
