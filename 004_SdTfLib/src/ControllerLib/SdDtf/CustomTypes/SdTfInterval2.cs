/*
 * Combines two one-dimensional intervals, U and V, into a two-dimensional interval that is valid
 * only when both parts are valid and equals another only when each part equals its counterpart.
 */
using System;

namespace ElviDex.Public.SdDtf.CustomTypes
{
  /// <summary>
  /// implementation of a  2-dimensional Interval type - used for complex grasshopper intervals
  /// </summary>
  public class SdTfInterval2 : ISdTfInterval2
  {
    public SdTfInterval2(double uMin, double uMax, double vMin, double vMax)
    {
      U = new SdTfInterval(uMin, uMax);
      V = new SdTfInterval(vMin, vMax);
    }

    public SdTfInterval2(ISdTfInterval u, ISdTfInterval v)
    {
      U = u;
      V = v;
    }

    public bool IsValid { get { return U.IsValid && V.IsValid; } }

    public ISdTfInterval U { get; private set; }
    public ISdTfInterval V { get; private set; }

    public override string ToString()
    {
      // Doubled braces print literal braces, so u from 0 to 1 and v from 2 to 5 give u:{0 To 1}
      // v:{2 To 5}.
      return $"u:{{{U.Min} To {U.Max}}} v:{{{V.Min} To {V.Max}}}";
    }

    public bool Equals(ISdTfInterval2 other)
    {
      return this.U.Equals(other.U) && this.V.Equals(other.V);
    }
  }
}
