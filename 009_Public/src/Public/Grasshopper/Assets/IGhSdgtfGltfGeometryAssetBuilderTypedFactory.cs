/*
 * Factory contract that hands out builders via Create and takes them back via Release.
 */
namespace ElviDex.Public.Grasshopper.Assets
{
    public interface IGhSdgtfGltfGeometryAssetBuilderTypedFactory : System.IDisposable
    {
        IGhSdgtfGltfGeometryAssetBuilder Create();

        void Release(IGhSdgtfGltfGeometryAssetBuilder component);
    }
}
