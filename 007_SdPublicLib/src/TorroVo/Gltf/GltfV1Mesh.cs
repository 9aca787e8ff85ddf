using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// Class encapsulating specifics for GlTFv1 meshes
  /// </summary>
  internal class GltfV1Mesh : GltfV1Base, IGltfV1Mesh
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="primitives">See <see cref="IGltfV1Mesh.Primitives" />; the builders give null for a mesh they could not convert, which is left out</param>
    /// <param name="name">See <see cref="IGltfV1Mesh.Name" /></param>
    public GltfV1Mesh(IEnumerable<IGltfV1MeshPrimitive> primitives, string name)
    {
      Id = new GltfV1PropertyId(defaultId: "mesh");
      Primitives = primitives.Where(p => p != null).ToList();
      Name = name;
    }

    /// <inheritdoc />
    public IEnumerable<IGltfV1MeshPrimitive> Primitives { get; private set; }

    /// <inheritdoc />
    public string Name { get; private set; }

    /// <inheritdoc />
    public IGltfPropertyId Id { get; private set; }

    /// <inheritdoc />
    public JObject ToJObject(IGltfBuilderOptions options)
    {
      return JObject.FromObject(new
      {
        name = Name,
        primitives = Primitives.Select(p => p.ToJObject(options))
      },
        new ElviDex.Newtonsoft.Json.JsonSerializer()
        {
          NullValueHandling = ElviDex.Newtonsoft.Json.NullValueHandling.Ignore
        }
      );
    }
  }
}
