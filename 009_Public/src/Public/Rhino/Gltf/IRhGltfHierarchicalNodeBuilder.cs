using System.Collections.Generic;
using Rhino.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;

namespace ElviDex.Public.Rhino.Gltf
{
    public interface IRhGltfHierarchicalNodeBuilder
    {
        /// <summary>
        /// Adds any Rhino mesh to the builder. Note that if any of the optional
        /// normal or texture coordinates are missing, they will default to 0
        /// </summary>
        bool AddMesh(Mesh mesh, string nodeName, IMaterial material, HashSet<Transform> transformations);
        bool AddPolyline(Polyline polyline, string nodeName, IMaterial material, HashSet<Transform> transformations);
        bool AddPoint(Point3d point, string nodeName, IMaterial material, HashSet<Transform> transformations);

        IEnumerable<IGltfV1Node> CreateNodes(IGltfBuilderOptions options);

        bool HasGeometry { get; }
    }
}
