/*
 * The reader that creates sdTF accessors from their JSON.
 */
namespace ElviDex.Public.SdDtf.Reader
{
  public interface ISdDtfAccessorReader : ISdDtfComponentReaderBase<ISdDtfAccessor>
  {
  }
}
