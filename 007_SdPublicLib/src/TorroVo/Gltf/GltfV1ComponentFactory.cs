/*
 * Builds each glTF object through its constructor, so callers need only the interfaces. Several
 * overloads fix arguments: primitives default to TRIANGLES mode, mesh nodes get no children,
 * child-list nodes get no mesh, the null node has neither, and the node-list asset wraps its nodes
 * in a single scene. Objects are made bottom-up. Buffers feed buffer views, views feed accessors,
 * accessors and materials feed primitives, primitives feed meshes, meshes feed nodes, and nodes
 * feed scenes and the asset. The bitmap overload of GltfV1Image encodes the image itself into a
 * buffer of its own.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ElviDex.Public.Material;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// Creates the glTF components with their constructors.
  /// </summary>
  public class GltfV1ComponentFactory : IGltfV1ComponentFactory
  {
    /// <inheritdoc />
    public IGltfBuilderOptions GltfBuilderOptions(bool useGlTFv1, bool mergeMeshes) => new GltfBuilderOptions(useGlTFv1, mergeMeshes);

    /// <inheritdoc />
    public IGltfV1Buffer GltfV1Buffer() => new GltfV1Buffer();

    /// <inheritdoc />
    public IGltfV1Buffer GltfV1Buffer(Stream stream) => new GltfV1Buffer(stream);

    /// <inheritdoc />
    public IGltfV1BufferView GltfV1BufferView(IGltfV1Buffer gltfV1Buffer, long byteOffset, long byteLength, GltfBufferViewTarget target)
      => new GltfV1BufferView(gltfV1Buffer, byteOffset, byteLength, target);

    /// <inheritdoc />
    public IGltfV1AttributeAccessor GltfV1AttributeAccessor(
      IGltfV1BufferView bufferView,
      long byteOffset,
      GltfAccessorComponentType componentType,
      uint count,
      GltfAccessorType type,
      GltfAccessorAttributeType attributeType,
      float[] min = null,
      float[] max = null,
      bool? normalized = null)
      => new GltfV1AttributeAccessor(bufferView, byteOffset, componentType, count, type, attributeType, min, max, normalized);

    /// <inheritdoc />
    public IGltfV1MeshPrimitive GltfV1MeshPrimitive(IGltfV1Material material, IGltfV1Accessor indices, IEnumerable<IGltfV1AttributeAccessor> attributes)
      => new GltfV1MeshPrimitive(material, indices, attributes, GltfMeshPrimitiveMode.TRIANGLES);

    /// <inheritdoc />
    public IGltfV1MeshPrimitive GltfV1MeshPrimitive(IGltfV1Material material, IGltfV1Accessor indices, IEnumerable<IGltfV1AttributeAccessor> attributes, GltfMeshPrimitiveMode mode)
      => new GltfV1MeshPrimitive(material, indices, attributes, mode);

    /// <inheritdoc />
    public IGltfV1Mesh GltfV1Mesh(IEnumerable<IGltfV1MeshPrimitive> primitives, string name = null) => new GltfV1Mesh(primitives, name);

    /// <inheritdoc />
    public IGltfV1Node GltfV1Node(IGltfV1Mesh mesh, float[] matrix, string name) => new GltfV1Node(mesh, null, matrix, name);

    /// <inheritdoc />
    public IGltfV1Node GltfV1Node(IGltfV1Mesh mesh, float[] matrix) => new GltfV1Node(mesh, null, matrix, null);

    /// <inheritdoc />
    public IGltfV1Node GltfV1NullNode() => new GltfV1Node(null, null, null, null);

    /// <inheritdoc />
    public IGltfV1Node GltfV1Node(IEnumerable<IGltfV1Node> children, string name = null) => new GltfV1Node(null, children, null, name);

    /// <inheritdoc />
    public IGltfV1Node GltfV1Node(IEnumerable<IGltfV1Node> children, string name, float[] matrix) => new GltfV1Node(null, children, matrix, name);

    /// <inheritdoc />
    public IGltfV1Scene GltfV1Scene(IEnumerable<IGltfV1Node> nodes, string name) => new GltfV1Scene(nodes, name);

    /// <inheritdoc />
    public IGltfV1Asset GltfV1Asset(IEnumerable<IGltfV1Scene> scenes) => new GltfV1Asset(scenes);

    /// <inheritdoc />
    public IGltfV1Asset GltfV1Asset(IEnumerable<IGltfV1Node> nodes, string sceneName = null)
      => new GltfV1Asset(new List<IGltfV1Scene> { GltfV1Scene(nodes, sceneName) });

    /// <inheritdoc />
    public IGltfV1Material GltfV1Material(IMaterial material, Dictionary<ITexture, IGltfV1Texture> gltfTextureMap = null)
      => new GltfV1Material(material, gltfTextureMap);

    /// <inheritdoc />
    public IGltfV1Extension GltfV1Extension(string name, bool required) => new GltfV1Extension(name, required);

    /// <inheritdoc />
    public IGltfV1Texture GltfV1Texture(IGltfV1Image image) => new GltfV1Texture(image);

    /// <inheritdoc />
    public IGltfV1Image GltfV1Image(string uri, string mimeType = null, IGltfV1BufferView bufferView = null)
      => new GltfV1Image(uri, mimeType, bufferView);

    /// <summary>
    /// An image embedded in the binary part: the bitmap encoded as PNG (or JPEG for "image/jpeg", the other type glTF allows)
    /// in a buffer of its own, which the asset appends to its binary buffer.
    /// </summary>
    public IGltfV1Image GltfV1Image(Bitmap bitmap, string mimeType)
    {
      // A fresh, empty buffer for each image, so the encoded bytes start at offset 0, which the
      // view below relies on.
      var buffer = new GltfV1Buffer();
      // The comparison is exact and case-sensitive. Any other value, null included, is encoded as
      // PNG. The encoded bytes are written straight into the buffer's stream.
      bitmap.Save(buffer.Stream, mimeType == "image/jpeg" ? ImageFormat.Jpeg : ImageFormat.Png);
      // The length is read only after Save has written the image, so the view spans offset 0
      // through the end of the encoded bytes. The target is NONE because image data is neither
      // vertex nor index data.
      var bufferView = new GltfV1BufferView(buffer, 0, buffer.ByteLength, GltfBufferViewTarget.NONE);
      // With a null uri the image is reached through its buffer view, not an external file. The
      // mimeType is stored as given, even when it was not "image/jpeg" and the bytes are PNG.
      return new GltfV1Image(null, mimeType, bufferView);
    }
  }
}
