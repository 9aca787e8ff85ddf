/*
 * The reader that creates sdTF buffers from their JSON.
 */
namespace ElviDex.Public.SdDtf.Reader
{
  public interface ISdDtfBufferReader : ISdDtfComponentReaderBase<ISdDtfBuffer>
  {
  }
}
