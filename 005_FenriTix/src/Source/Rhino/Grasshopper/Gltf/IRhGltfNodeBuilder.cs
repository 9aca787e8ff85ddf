using System;
using System.Collections.Generic;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Gltf
{
    /// <summary>
    /// Collects meshes, polylines and points per named node and material and makes glTF nodes of them.
    /// </summary>
    public interface IRhGltfNodeBuilder
    {
        bool AddPolylineToNamedNode(Polyline polyline, string nodeName, IMaterial material = null, int? materialHash = null);

        bool AddMeshToNamedNode(Mesh mesh, string nodeName, IMaterial material = null, int? materialHash = null);

        bool AddPointToNamedNode(Point3d point, string nodeName, IMaterial material = null, int? materialHash = null);

        IEnumerable<IGltfV1Node> CreateNodes(bool sortByName, IGltfBuilderOptions options, IRhGltfNodeBuilderMaterials materials = null);

        void SetTransformationsForNamedNode(HashSet<Transform> transforms, string nodeName);

        bool HasTransformationsForNamedNode(string nodeName);

        HashSet<Transform> GetTransformationsForNamedNode(string nodeName);

        bool HasGeometry { get; }
    }

    /// <summary>
    /// The materials, by hash, that geometry was added with (when it was added with material hashes).
    /// </summary>
    public interface IRhGltfNodeBuilderMaterials : IGltfV1MaterialUtilitiesCache
    {
        Dictionary<int, IMaterial> Materials { get; }
    }

    public interface IRhGltfNodeBuilderTypedFactory : IDisposable
    {
        IRhGltfNodeBuilder Create();

        void Release(IRhGltfNodeBuilder component);
    }
}
