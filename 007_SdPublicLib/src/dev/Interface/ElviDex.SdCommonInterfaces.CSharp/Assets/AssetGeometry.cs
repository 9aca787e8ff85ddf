/*
 * An asset whose stream holds geometry and that also carries the bounding box of that geometry,
 * beside the stream, content type, file ending and properties it inherits.
 */
using ElviDex.Public.Geometry;
using ElviDex.Public.Misc;
using System.Collections.Generic;
using System.IO;

namespace ElviDex.Public.Assets
{
    /// <summary>
    /// An asset holding geometry (e.g. a glTF binary) and the bounding box of that geometry.
    /// </summary>
    public class AssetGeometry : Asset, IAssetGeometry
    {
        /// <summary>
        /// All but the box go to Asset, which derives the content type or file ending when one is
        /// missing.
        /// </summary>
        public AssetGeometry(Stream stream,
                             IBoundingBox bbox,
                             string contentType,
                             string preferredFileEnding,
                             IPropertyFactory propertyFactory,
                             ICultureInfoProvider cultureInfoProvider,
                             ElviDex.Common.Assets.IAssetUtilities assetUtilities,
                             IEnumerable<IProperty> props = null)
            : base(stream, contentType, preferredFileEnding, propertyFactory, cultureInfoProvider, assetUtilities, props)
        {
            // Stored as given; it may be null.
            BoundingBox = bbox;
        }

        /// <summary>
        /// False both for a missing box and for one marked unset, so check this before using
        /// BoundingBox.
        /// </summary>
        public bool HasBoundingBox => BoundingBox != null && !BoundingBox.Unset;

        public IBoundingBox BoundingBox { get; }
    }
}
