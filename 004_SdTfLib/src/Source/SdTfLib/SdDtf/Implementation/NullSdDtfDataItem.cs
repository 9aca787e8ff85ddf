/*
 * A data item with no value under a given type hint. Equals(ISdDtfDataItem) and hashing go by
 * object identity, so only the same instance compares equal.
 */
using System.Runtime.CompilerServices;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf
{
  internal class NullSdDtfDataItem : SdDtfDataItem, INullSdtfDataItem
  {
    public NullSdDtfDataItem(ISdDtfTypeHint typeHint) : base(null, typeHint, null)
    { }
    public NullSdDtfDataItem(ISdDtfDataItem dataItem) : base(dataItem)
    { }

    public override int GetHashCode()
    {
      return RuntimeHelpers.GetHashCode(this);
    }
    public override bool Equals(ISdDtfDataItem other)
    {
      return object.ReferenceEquals(this, other);
    }
  }
}
