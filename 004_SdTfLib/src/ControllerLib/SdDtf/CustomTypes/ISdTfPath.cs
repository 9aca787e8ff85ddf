/*
 * A tree path given by its integer indices, comparable for equality.
 */
using System;

namespace ElviDex.Public.SdDtf.CustomTypes
{
  public interface ISdTfPath : IEquatable<ISdTfPath>
  {
    int[] Indices { get; }
  }
}
