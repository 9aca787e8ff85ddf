namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Collects any geometry that can be discretized (to meshes, polylines or points) per group into a glTF asset.
    /// </summary>
    public interface IRhGltfGenericGeometryAssetBuilder : IRhGeometryAssetBuilderBase
    {
    }
}
