/*
 * The reader that creates sdTF buffer views from their JSON.
 */
namespace ElviDex.Public.SdDtf.Reader
{
  public interface ISdDtfBufferViewReader : ISdDtfComponentReaderBase<ISdDtfBufferView>
  {
  }
}
