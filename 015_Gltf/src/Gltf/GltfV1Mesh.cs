/*
 * Declares a glTF mesh as a named sequence of primitives.
 */
using ElviDex.Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ElviDex.Public.Gltf
{
    public interface IGltfV1Mesh : IGltfV1Base
    {
        IEnumerable<IGltfV1MeshPrimitive> Primitives { get; }
        string Name { get; }
    }
}
