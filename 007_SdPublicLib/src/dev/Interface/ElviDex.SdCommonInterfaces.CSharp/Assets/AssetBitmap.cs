using ElviDex.Public.Misc;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ElviDex.Public.Assets
{
    /// <summary>
    /// Asset for directly uploading a bitmap image as an asset.
    /// </summary>
    public class AssetBitmap : Asset, IAssetBitmap
    {
        /// <summary>
        /// Ctor: Create asset from a bitmap.
        /// </summary>
        /// <param name="bitmap">The bitmap to be uploaded.</param>
        /// <param name="contentType">The content type with which to upload the bitmap.</param>
        /// <param name="preferredFileEnding">Preferred file ending for this asset. Should be in the form: "zip". 
        /// 1) If <see cref="contentType"/> has a default choice for file ending, this parameter may be omitted; the default ending will be used.
        /// 2) If this parameter is not null or empty, but <see cref="contentType"/> has a default file ending, <see cref="preferredFileEnding"/> takes precedence; when the asset is imported into the ElviDex viewer, missmatch warnings may arise. </param>
        /// <param name="assetUtilities">Now required asset utilities</param>
        /// <param name="imageQuality">The quality of the image (if a format comression method is used): 100 is maximum quality</param>
        public AssetBitmap(Bitmap bitmap,
                        string contentType,
                        string preferredFileEnding,
                        ElviDex.Common.Assets.IAssetUtilities assetUtilities,
                        IPropertyFactory propertyFactory,
                        ICultureInfoProvider cultureInfoProvider,
                        int imageQuality = 100) :
        base(new MemoryStream(), contentType, preferredFileEnding, propertyFactory, cultureInfoProvider, assetUtilities, null)
        {
            System.Drawing.Imaging.ImageFormat format;
            if (ContentType == "image/jpeg") format = ImageFormat.Jpeg;
            else if (ContentType == "image/png") format = ImageFormat.Png;
            else if (ContentType == "image/bmp") format = ImageFormat.Bmp;
            else if (ContentType == "image/gif") format = ImageFormat.Gif;
            else if (ContentType == "image/tif" || ContentType == "image/tiff") format = ImageFormat.Tiff;
            else
            {
                format = ImageFormat.Png;
                ContentType = "image/png";
            }

            AddProperty(propertyFactory.Create("width", bitmap.Width));
            AddProperty(propertyFactory.Create("height", bitmap.Height));

            assetUtilities.BitmapToStreamVariableQuality(Stream, bitmap, format, imageQuality);
            // This makes sure that the next person to read the stream start from the beginning
            Stream.Seek(0, SeekOrigin.Begin);
        }
    }
}
