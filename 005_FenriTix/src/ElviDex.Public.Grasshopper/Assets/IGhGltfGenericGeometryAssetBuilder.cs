using ElviDex.Public.Rhino.Assets;

namespace ElviDex.Public.Grasshopper.Assets
{
    /// <summary>
    /// <see cref="IRhGltfGenericGeometryAssetBuilder"/> for Grasshopper goo.
    /// </summary>
    public interface IGhGltfGenericGeometryAssetBuilder : IRhGeometryAssetBuilderBase
    {
    }
}
