/*
 * A data item with its type hint, attributes, value and accessor, comparable for equality.
 */
using System;

namespace ElviDex.Public.SdDtf
{
  public interface ISdDtfDataItem : ISdDtfBase, IHasTypeHint, IEquatable<ISdDtfDataItem>
  {
    ISdDtfAccessor Accessor { get; }
    object Value { get; }
    ISdDtfAttributes Attributes { get; }
  }
}
