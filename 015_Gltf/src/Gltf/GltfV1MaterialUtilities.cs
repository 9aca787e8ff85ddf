/*
 * Declares batch conversion of a set of source textures and of int-keyed materials into glTF
 * objects stored in a shared cache. The cache maps those keys to glTF materials and source
 * textures to glTF textures, and CreateEmptyCache supplies an empty one.
 */
using ElviDex.Public.Material;
using System.Collections.Generic;

namespace ElviDex.Public.Gltf
{
    public interface IGltfV1MaterialUtilities
    {
        void CreateGltfV1Textures(HashSet<ITexture> textures,
            IGltfV1MaterialUtilitiesCache cache);

        void CreateGltfV1Materials(
            Dictionary<int, IMaterial> materials,
            IGltfV1MaterialUtilitiesCache cache);

        IGltfV1MaterialUtilitiesCache CreateEmptyCache();
    }

    public interface IGltfV1MaterialUtilitiesCache
    {
        Dictionary<int, IGltfV1Material> GltfMaterials { get; }
        Dictionary<ITexture, IGltfV1Texture> GltfTextures { get; }
    }
}
