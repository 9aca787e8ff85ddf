using ElviDex.Public.Geometry;

namespace ElviDex.Public.Assets
{
    /// <summary>
    /// An asset holding geometry (e.g. a glTF file) with its bounding box.
    /// </summary>
    public interface IAssetGeometry : IAsset, IBoundingBoxable
    {
    }
}
