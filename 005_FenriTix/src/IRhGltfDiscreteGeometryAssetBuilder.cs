namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Collects meshes, polylines and points per group into a glTF asset.
    /// </summary>
    public interface IRhGltfDiscreteGeometryAssetBuilder : IRhGeometryAssetBuilderBase
    {
    }
}
