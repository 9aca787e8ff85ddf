/*
 * What writing an asset needs: the asset, options, component factory, asset utilities and file
 * info.
 */
using ElviDex.Common.Assets;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Writer
{
  public interface ISdDtfSerializationContext
  {
    ISdDtfAsset Asset { get; }
    ISdDtfSerializationOptionsReadOnly Options { get; }
    ISdDtfComponentFactory ComponentFactory { get; }
    IAssetUtilities AssetUtilities { get; }
    ISdtfFileInfo FileInfo { get; }
  }
}
