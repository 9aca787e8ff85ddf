/*
 * Declares a glTF scene as a name together with its nodes.
 */
using ElviDex.Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ElviDex.Public.Gltf
{
    public interface IGltfV1Scene : IGltfV1Base
    {
        string Name { get; }
        IEnumerable<IGltfV1Node> Nodes { get; }
    }
}
