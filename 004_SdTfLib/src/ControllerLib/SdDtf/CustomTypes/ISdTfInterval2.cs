/*
 * A two-dimensional interval made of U and V intervals, with a validity flag.
 */
using System;

namespace ElviDex.Public.SdDtf.CustomTypes
{
  public interface ISdTfInterval2 : IEquatable<ISdTfInterval2>
  {
    ISdTfInterval U { get; }
    ISdTfInterval V { get; }
    bool IsValid { get; }
  }
}
