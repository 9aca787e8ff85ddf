/*
 * Makes sdTF data items, with or without attributes, from objects it reports as supported.
 */
namespace ElviDex.Public.SdDtf.Builder
{
  public interface IMaterialSdDtfDataItemBuilder
  {
    int Priority { get; }
    bool IsObjectSupported(object obj);
    ISdDtfDataItem CreateDataItem(object obj);
    ISdDtfDataItem CreateDataItem(object obj, ISdDtfAttributes attributes);
  }
}
