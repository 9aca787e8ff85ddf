/*
 * The reader that creates an sdTF asset from its JSON.
 */
namespace ElviDex.Public.SdDtf.Reader
{
  public interface ISdDtfAssetReader : ISdDtfComponentReaderBase<ISdDtfAsset>
  {
  }
}
