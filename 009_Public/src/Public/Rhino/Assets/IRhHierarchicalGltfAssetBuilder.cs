/*
 * Contract for a builder that adds geometry as named nodes, each with a material and its own set
 * of transformations, then creates a geometry asset from glTF builder options.
 */
using System.Collections.Generic;
using Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;

namespace ElviDex.Public.Rhino.Assets
{
    public interface IRhHierarchicalGltfAssetBuilder : IBoundingBoxable
    {
        IAssetGeometry CreateAsset(IGltfBuilderOptions options);

        bool IsSupportedGeometry(object geometry);

        bool AddGeometry(object geometry, string nodeName, IMaterial material, HashSet<Transform> transformations);

        bool HasGeometry { get; }
    }
}
