/*
 * Factory contract that creates glTF mesh asset builders and takes them back via Release.
 */
using System;

namespace ElviDex.Public.Rhino.Assets
{
    public interface IRhGltfMeshGeometryAssetBuilderTypedFactory : IDisposable
    {
        IRhGltfMeshGeometryAssetBuilder Create();

        void Release(IRhGltfMeshGeometryAssetBuilder component);
    }
}
