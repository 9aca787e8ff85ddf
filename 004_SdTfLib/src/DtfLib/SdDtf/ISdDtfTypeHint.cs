/*
 * A named sdTF type hint, comparable for equality.
 */
using System;

namespace ElviDex.Public.SdDtf
{
  public interface ISdDtfTypeHint : ISdDtfBase, IEquatable<ISdDtfTypeHint>
  {
    string Name { get; }
  }
}
