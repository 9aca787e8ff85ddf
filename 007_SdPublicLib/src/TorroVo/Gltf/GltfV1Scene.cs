using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// Class encapsulating specifics for GlTFv1 scenes
  /// </summary>
  internal class GltfV1Scene : GltfV1Base, IGltfV1Scene
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="nodes">See <see cref="IGltfV1Scene.Nodes" /></param>
    /// <param name="name">See <see cref="IGltfV1Scene.Name" /></param>
    public GltfV1Scene(IEnumerable<IGltfV1Node> nodes, string name)
    {
      Id = new GltfV1PropertyId(defaultId: "scene");
      Nodes = nodes.ToList();
      Name = name;
    }

    /// <inheritdoc />
    public string Name { get; private set; }

    /// <inheritdoc />
    public IEnumerable<IGltfV1Node> Nodes { get; private set; }

    /// <inheritdoc />
    public IGltfPropertyId Id { get; private set; }

    /// <inheritdoc />
    public JObject ToJObject(IGltfBuilderOptions options)
    {
      return JObject.FromObject(new
      {
        name = Name,
        nodes = Nodes.Select(n => n.Id.VersionSpecificRepresentation(options))
      },
        new ElviDex.Newtonsoft.Json.JsonSerializer()
        {
          NullValueHandling = ElviDex.Newtonsoft.Json.NullValueHandling.Ignore
        }
      );
    }
  }
}
