/*
 * Declares a factory that builds a glTF object graph from the bottom up. Buffer views cover byte
 * ranges of a buffer, and accessors read from views. Mesh primitives combine a material, an index
 * accessor and attribute accessors; meshes group primitives; nodes hold a mesh or child nodes.
 * Scenes group nodes, and an asset is made from scenes or directly from nodes. Because each method
 * takes objects returned by an earlier one, lower levels must be created first; options,
 * materials, textures, images and extensions are made alongside.
 */
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using System.Collections.Generic;
using System.IO;

namespace ElviDex.Public.Gltf
{
    /// <summary>
    /// This should be implemented by each GLTF converter class, to be able to
    /// create GLTF related objects using another factory.
    /// </summary>
    public interface IGltfV1ComponentFactory
    {
        /// <summary>
        /// The returned options have the type that ToJObject, id representations and attribute-name
        /// lookups take.
        /// </summary>
        IGltfBuilderOptions GltfBuilderOptions(bool useGlTFv1, bool mergeMeshes);
        IGltfV1Buffer GltfV1Buffer();
        IGltfV1Buffer GltfV1Buffer(Stream stream);
        /// <summary>
        /// byteOffset and byteLength are counted in bytes within the given buffer.
        /// </summary>
        IGltfV1BufferView GltfV1BufferView(
            IGltfV1Buffer gltfV1Buffer, 
            long byteOffset, 
            long byteLength, 
            GltfBufferViewTarget target);
        /// <summary>
        /// min, max and normalized are optional and default to null.
        /// </summary>
        IGltfV1AttributeAccessor GltfV1AttributeAccessor(
            IGltfV1BufferView bufferView,
            long byteOffset,
            GltfAccessorComponentType componentType,
            uint count,
            GltfAccessorType type,
            GltfAccessorAttributeType attributeType,
            float[] min = null,
            float[] max = null,
            bool? normalized = null);

        /// <summary>
        /// This overload takes no mode; the overload below names the primitive mode explicitly.
        /// </summary>
        IGltfV1MeshPrimitive GltfV1MeshPrimitive(
            IGltfV1Material material,
            IGltfV1Accessor indices,
            IEnumerable<IGltfV1AttributeAccessor> attributes);

        IGltfV1MeshPrimitive GltfV1MeshPrimitive(
            IGltfV1Material material,
            IGltfV1Accessor indices,
            IEnumerable<IGltfV1AttributeAccessor> attributes,
            GltfMeshPrimitiveMode mode);

        IGltfV1Mesh GltfV1Mesh(
            IEnumerable<IGltfV1MeshPrimitive> primitives,
            string name = null);

        IGltfV1Node GltfV1Node(
            IGltfV1Mesh mesh,
            float[] matrix,
            string name);

        IGltfV1Node GltfV1Node(
            IGltfV1Mesh mesh,
            float[] matrix);

        IGltfV1Node GltfV1NullNode();

        IGltfV1Node GltfV1Node(IEnumerable<IGltfV1Node> children, string name = null);

        IGltfV1Node GltfV1Node(IEnumerable<IGltfV1Node> children, string name, float[] matrix);

        IGltfV1Scene GltfV1Scene(
            IEnumerable<IGltfV1Node> nodes,
            string name);

        IGltfV1Asset GltfV1Asset(IEnumerable<IGltfV1Scene> scenes);

        /// <summary>
        /// Builds an asset directly from nodes with an optional scene name, instead of from
        /// prepared scenes.
        /// </summary>
        IGltfV1Asset GltfV1Asset(IEnumerable<IGltfV1Node> nodes, string sceneName = null);

        /// <summary>
        /// gltfTextureMap has the same type as GltfTextures in IGltfV1MaterialUtilitiesCache,
        /// mapping source textures to glTF textures.
        /// </summary>
        IGltfV1Material GltfV1Material(IMaterial material, Dictionary<ITexture, IGltfV1Texture> gltfTextureMap = null);

        IGltfV1Extension GltfV1Extension(string name, bool required);        

        IGltfV1Texture GltfV1Texture(
            IGltfV1Image image);

        /// <summary>
        /// An image is given by uri or by buffer view, with an optional MIME type; the next
        /// overload takes a bitmap instead.
        /// </summary>
        IGltfV1Image GltfV1Image(
            string uri,
            string mimeType = null,
            IGltfV1BufferView bufferView = null);

        IGltfV1Image GltfV1Image(
            System.Drawing.Bitmap bitmap,
            string mimeType);
    }
}
