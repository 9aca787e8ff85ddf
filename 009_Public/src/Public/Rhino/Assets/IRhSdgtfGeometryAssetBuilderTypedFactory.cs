/*
 * Factory contract creating sdgtf builders around a given glTF mesh builder, with Release to
 * return them.
 */
using System;

namespace ElviDex.Public.Rhino.Assets
{
    public interface IRhSdgtfGeometryAssetBuilderTypedFactory : IDisposable
    {
        IRhSdgtfGeometryAssetBuilder Create(IRhGltfMeshGeometryAssetBuilder rhGltfMeshGeometryAssetBuilder);

        void Release(IRhSdgtfGeometryAssetBuilder component);
    }
}
