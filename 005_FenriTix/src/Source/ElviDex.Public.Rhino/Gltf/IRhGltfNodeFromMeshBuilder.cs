using System.Collections.Generic;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Gltf
{
    /// <summary>
    /// Collects meshes per named node and material and makes glTF nodes of them.
    /// </summary>
    public interface IRhGltfNodeFromMeshBuilder
    {
        bool HasMeshes { get; }

        bool AddMeshToNamedNode(Mesh mesh, string nodeName, IMaterial material);

        IEnumerable<IGltfV1Node> CreateNodes(IGltfBuilderOptions options);

        void SetTransformationsForNamedNode(HashSet<Transform> transforms, string nodeName);

        bool HasTransformationsForNamedNode(string nodeName);

        HashSet<Transform> GetTransformationsForNamedNode(string nodeName);
    }
}
