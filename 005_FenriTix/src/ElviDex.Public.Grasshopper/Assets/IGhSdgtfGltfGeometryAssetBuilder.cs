using ElviDex.Public.Rhino.Assets;

namespace ElviDex.Public.Grasshopper.Assets
{
    /// <summary>
    /// <see cref="IRhSdgtfGltfGeometryAssetBuilder"/> for Grasshopper goo.
    /// </summary>
    public interface IGhSdgtfGltfGeometryAssetBuilder : IRhSdgtfGltfGeometryAssetBuilder
    {
    }
}
