/*
 * The reader that creates sdTF data items from their JSON.
 */
namespace ElviDex.Public.SdDtf.Reader
{
  public interface ISdDtfDataItemReader : ISdDtfComponentReaderBase<ISdDtfDataItem>
  {
  }
}
