/*
 * Factory contract that creates combined sdgtf and glTF builders and takes them back via Release.
 */
using System;

namespace ElviDex.Public.Rhino.Assets
{
    public interface IRhSdgtfGltfGeometryAssetBuilderTypedFactory : IDisposable
    {
        IRhSdgtfGltfGeometryAssetBuilder Create();

        void Release(IRhSdgtfGltfGeometryAssetBuilder component);
    }
}
