/*
 * Points at an object by id within a buffer view and gives its value.
 */
using System;

namespace ElviDex.Public.SdDtf
{
  public interface ISdDtfAccessor : ISdDtfBase, IEquatable<ISdDtfAccessor>
  {
    ISdDtfBufferView BufferView { get; }
    string Id { get; }
    object Value { get; }
  }
}
