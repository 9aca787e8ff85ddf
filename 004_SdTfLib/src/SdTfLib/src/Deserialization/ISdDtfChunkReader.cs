/*
 * The reader that creates sdTF chunks from their JSON.
 */
namespace ElviDex.Public.SdDtf.Reader
{
  public interface ISdDtfChunkReader : ISdDtfComponentReaderBase<ISdDtfChunk>
  {
  }
}
