namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Collects meshes per group into a glTF asset.
    /// </summary>
    public interface IRhGltfMeshGeometryAssetBuilder : IRhGeometryAssetBuilderBase
    {
    }
}
