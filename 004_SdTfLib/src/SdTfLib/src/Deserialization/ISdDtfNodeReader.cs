/*
 * The reader that creates sdTF nodes from their JSON.
 */
namespace ElviDex.Public.SdDtf.Reader
{
  public interface ISdDtfNodeReader : ISdDtfComponentReaderBase<ISdDtfNode>
  {
  }
}
