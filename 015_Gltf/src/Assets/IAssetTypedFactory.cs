/*
 * Declares a disposable factory that creates plain, geometry and bitmap assets, each with its own
 * Release overload. Each Release takes the same type its Create method returns. The optional props
 * list defaults to null, and imageQuality defaults to 100.
 */
using ElviDex.Public.Geometry;
using ElviDex.Public.Misc;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace ElviDex.Public.Assets
{
    public interface IAssetTypedFactory : System.IDisposable
    {
        IAsset CreateAsset(Stream stream, string contentType, string preferredFileEnding, IEnumerable<IProperty> props = null);
        void Release(IAsset component);

        IAssetGeometry CreateAssetGeometry(Stream stream, IBoundingBox bbox, string contentType, string preferredFileEnding, IEnumerable<IProperty> props = null);
        void Release(IAssetGeometry component);

        IAssetBitmap CreateAssetBitmap(Bitmap bitmap, string contentType, string preferredFileEnding, int imageQuality = 100);
        void Release(IAssetBitmap component);
    }
}
