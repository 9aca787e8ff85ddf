/*
 * A complex number's real and imaginary parts, comparable for equality.
 */
using System;

namespace ElviDex.Public.SdDtf.CustomTypes
{
  public interface ISdTfComplex : IEquatable<ISdTfComplex>
  {
    double Real { get; }
    double Imaginary { get; }
  }
}
