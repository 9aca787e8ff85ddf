/*
 * Bundles everything needed while serializing one asset: the asset itself, the read-only options,
 * the file info, the component factory and asset utilities. All values are set once in the
 * constructor and exposed with private setters. Components receive this context in GetJson, as the
 * JSON converter shows.
 */
using System.Drawing.Imaging;
using System.IO;
using ElviDex.Common.Assets;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.SdDtf.Writer
{
    internal class SdDtfSerializationContext : ISdDtfSerializationContext
    {
        public SdDtfSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options, ISdtfFileInfo fileInfo, ISdDtfComponentFactory componentFactory, IAssetUtilities assetUtilities)
        {
            Asset = asset;
            Options = options;
            FileInfo = fileInfo;
            ComponentFactory = componentFactory;
            AssetUtilities = assetUtilities;
        }

        public ISdDtfAsset Asset { get; private set; }
        public ISdDtfSerializationOptionsReadOnly Options { get; private set; }
        public ISdDtfComponentFactory ComponentFactory { get; private set; }
        public IAssetUtilities AssetUtilities { get; private set; }
        public ISdtfFileInfo FileInfo { get; private set; }
    }
}
