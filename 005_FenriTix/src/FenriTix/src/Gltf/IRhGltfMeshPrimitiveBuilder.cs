using System;
using System.Collections.Generic;
using ElviDex.Public.Gltf;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Gltf
{
    /// <summary>
    /// Makes glTF mesh primitives of meshes, polylines (lines) and points, their data written into <see cref="Buffer"/>.
    /// </summary>
    public interface IRhGltfMeshPrimitiveBuilder
    {
        IGltfV1Buffer Buffer { get; set; }

        IEnumerable<IGltfV1MeshPrimitive> CreateLinePrimitives(IEnumerable<Tuple<Polyline, IGltfV1Material>> polylineMaterialTuples);

        IGltfV1MeshPrimitive CreateMeshPrimitive(Mesh mesh, IGltfV1Material material, IGltfBuilderOptions options);

        IEnumerable<IGltfV1MeshPrimitive> CreatePointPrimitives(IEnumerable<Tuple<Point3d, IGltfV1Material>> pointMaterialTuples);
    }
}
