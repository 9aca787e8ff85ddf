/*
 * Marks an sdTF data item as one holding a material.
 */
namespace ElviDex.Public.SdDtf
{
  public interface IMaterialSdDtfDataItem : ISdDtfDataItem
  {
  }
}
