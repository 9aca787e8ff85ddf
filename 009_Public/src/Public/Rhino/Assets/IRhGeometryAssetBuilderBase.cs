/*
 * Base contract for builders that collect geometry into named groups and produce a geometry asset
 * from glTF builder options. Callers test support with IsSupportedGeometry, add geometry with a
 * material, attach transformations per group, and HasGeometry reports whether anything was added;
 * separate checks tell whether a geometry accepts materials and transformations.
 */
using System.Collections.Generic;
using Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Base interface for all sdgtf/gltf builders
    /// </summary>
    public interface IRhGeometryAssetBuilderBase : IBoundingBoxable
    {
        /// <summary>
        /// Creates a final sdgtf asset
        /// </summary>
        IAssetGeometry CreateAsset(IGltfBuilderOptions options);

        bool IsSupportedGeometry(object geometry);
        bool AddGeometry(object geometry, string group, IMaterial material);

        bool SetTransformationsForGroup(
            string group,
            HashSet<Transform> transforms);

        bool MaterialIsSupportedForGeometry(object geometry);
        bool TransformationIsSupportedForGeometry(object geometry);
        bool HasGeometry { get; }
    }
}
