/*
 * An interval from Min to Max with a validity flag, comparable for equality.
 */
using System;

namespace ElviDex.Public.SdDtf.CustomTypes
{
  public interface ISdTfInterval : IEquatable<ISdTfInterval>
  {
    double Min { get; }
    double Max { get; }
    bool IsValid { get; }
  }
}
