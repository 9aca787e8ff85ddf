/*
 * The reader that creates sdTF type hints from their JSON.
 */
namespace ElviDex.Public.SdDtf.Reader
{
  public interface ISdDtfTypeHintReader : ISdDtfComponentReaderBase<ISdDtfTypeHint>
  {
  }
}
