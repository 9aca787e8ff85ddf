/*
 * Contract building glTF 1 attribute accessors from Rhino meshes, point sets and polylines,
 * including index and position accessors for polylines; a read-write Buffer property sits
 * alongside these builders.
 */
using System.Collections.Generic;
using Rhino.Geometry;
using ElviDex.Public.Gltf;

namespace ElviDex.Public.Rhino.Gltf
{
    public interface IRhGltfAttributeAccessorBuilder
    {
        IGltfV1AttributeAccessor CreateAttributeAccessor(
            Mesh mesh,
            GltfAccessorAttributeType attributeType,
            IGltfBuilderOptions options);

        /// <summary>
        /// For point sets the result is a sequence of accessors rather than one.
        /// </summary>
        IEnumerable<IGltfV1AttributeAccessor> CreateAttributeAccessor(
            IEnumerable<Point3d> points,
            GltfAccessorAttributeType attributeType);

        IEnumerable<IGltfV1AttributeAccessor> CreateIndexAttributeAccessor(
            IEnumerable<Polyline> polylines);

        IGltfV1AttributeAccessor CreatePositionAttributeAccessor(
            IEnumerable<Polyline> polyline);

        IGltfV1Buffer Buffer { get; set; }
    }
}
