using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// Class encapsulating specifics for GlTFv1 mesh primitives
  /// </summary>
  internal class GltfV1MeshPrimitive : GltfV1Base, IGltfV1MeshPrimitive
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="material">See <see cref="IGltfV1MeshPrimitive.Material" />, or null</param>
    /// <param name="indices">See <see cref="IGltfV1MeshPrimitive.Indices" /></param>
    /// <param name="attributes">See <see cref="IGltfV1MeshPrimitive.Attributes" /></param>
    /// <param name="mode">See <see cref="IGltfV1MeshPrimitive.Mode" /></param>
    public GltfV1MeshPrimitive(IGltfV1Material material, IGltfV1Accessor indices, IEnumerable<IGltfV1AttributeAccessor> attributes, GltfMeshPrimitiveMode mode)
    {
      Id = new GltfV1PropertyId(defaultId: "primitive");
      Material = material;
      Indices = indices;
      Attributes = attributes.ToList();
      Mode = mode;
    }

    /// <inheritdoc />
    public IGltfV1Material Material { get; private set; }

    /// <inheritdoc />
    public IGltfV1Accessor Indices { get; private set; }

    /// <inheritdoc />
    public IEnumerable<IGltfV1AttributeAccessor> Attributes { get; private set; }

    /// <inheritdoc />
    public GltfMeshPrimitiveMode Mode { get; private set; }

    /// <inheritdoc />
    public IGltfPropertyId Id { get; private set; }

    /// <inheritdoc />
    public JObject ToJObject(IGltfBuilderOptions options)
    {
      return JObject.FromObject(new
      {
        attributes = Attributes.ToDictionary(a => a.GetAttributeTypeName(options), a => a.Id.VersionSpecificRepresentation(options)),
        indices = Indices?.Id.VersionSpecificRepresentation(options),
        material = Material?.Id.VersionSpecificRepresentation(options),
        mode = (int)Mode
      },
        new ElviDex.Newtonsoft.Json.JsonSerializer()
        {
          NullValueHandling = ElviDex.Newtonsoft.Json.NullValueHandling.Ignore
        }
      );
    }
  }
}
