/*
 * Declares a node with a name, child nodes, meshes and a float matrix; AddChild takes one or more
 * nodes at once.
 */
using ElviDex.Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ElviDex.Public.Gltf
{
    public interface IGltfV1Node : IGltfV1Base
    {
        string Name { get; }

        IEnumerable<IGltfV1Node> Children { get; }
        IEnumerable<IGltfV1Mesh> Meshes { get; }
        float[] Matrix { get; }

        void AddChild(params IGltfV1Node[] child_nodes);
    }
}
