/*
 * Marks an sdTF data item reader as one for materials.
 */
namespace ElviDex.Public.SdDtf.Reader
{
  public interface IMaterialSdDtfDataItemReader : ISdDtfDataItemReader
  {
  }
}
