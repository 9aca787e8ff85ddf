using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// Class encapsulating specifics for GlTFv1 nodes: a mesh or child nodes, with an optional transformation
  /// </summary>
  internal class GltfV1Node : GltfV1Base, IGltfV1Node
  {
    private readonly List<IGltfV1Node> _children;
    private readonly List<IGltfV1Mesh> _meshes;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="mesh">The mesh of the node, or null</param>
    /// <param name="children">See <see cref="IGltfV1Node.Children" />, or null</param>
    /// <param name="matrix">See <see cref="IGltfV1Node.Matrix" />, or null</param>
    /// <param name="name">See <see cref="IGltfV1Node.Name" /></param>
    public GltfV1Node(IGltfV1Mesh mesh, IEnumerable<IGltfV1Node> children, float[] matrix, string name)
    {
      Id = new GltfV1PropertyId(defaultId: "node");
      _meshes = mesh == null ? new List<IGltfV1Mesh>() : new List<IGltfV1Mesh> { mesh };
      _children = children == null ? new List<IGltfV1Node>() : children.ToList();
      Matrix = matrix;
      Name = name;
    }

    /// <inheritdoc />
    public string Name { get; private set; }

    /// <inheritdoc />
    public IEnumerable<IGltfV1Node> Children => _children;

    /// <inheritdoc />
    public IEnumerable<IGltfV1Mesh> Meshes => _meshes;

    /// <inheritdoc />
    public float[] Matrix { get; private set; }

    /// <inheritdoc />
    public IGltfPropertyId Id { get; private set; }

    /// <inheritdoc />
    public void AddChild(params IGltfV1Node[] child_nodes)
    {
      _children.AddRange(child_nodes);
    }

    /// <inheritdoc />
    public JObject ToJObject(IGltfBuilderOptions options)
    {
      // glTF 1.0 lists the meshes of a node by id, glTF 2.0 names its one mesh by index
      return JObject.FromObject(new
      {
        name = Name,
        children = _children.Count == 0 ? null : _children.Select(c => c.Id.VersionSpecificRepresentation(options)),
        meshes = options.UseGlTFv1 && _meshes.Count > 0 ? _meshes.Select(m => m.Id.VersionSpecificRepresentation(options)) : null,
        mesh = !options.UseGlTFv1 && _meshes.Count > 0 ? _meshes[0].Id.VersionSpecificRepresentation(options) : null,
        matrix = Matrix
      },
        new ElviDex.Newtonsoft.Json.JsonSerializer()
        {
          NullValueHandling = ElviDex.Newtonsoft.Json.NullValueHandling.Ignore
        }
      );
    }
  }
}
