/*
 * Marks a data item as a null item, like those the builder puts for null goo.
 */
namespace ElviDex.Public.SdDtf
{
  public interface INullSdtfDataItem : ISdDtfDataItem
  {
  }
}
