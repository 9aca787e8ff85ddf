namespace ElviDex.Public.Assets
{
    /// <summary>
    /// An asset holding an image encoded from a bitmap.
    /// </summary>
    public interface IAssetBitmap : IAsset
    {
    }
}
