/*
 * Declares one part of a mesh: a material, an index accessor, vertex attribute accessors and a
 * primitive mode.
 */
using ElviDex.Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ElviDex.Public.Gltf
{
    public interface IGltfV1MeshPrimitive : IGltfV1Base
    {
        IGltfV1Material Material { get; }
        IGltfV1Accessor Indices { get; }
        IEnumerable<IGltfV1AttributeAccessor> Attributes { get; }
        GltfMeshPrimitiveMode Mode { get; }
    }
}
