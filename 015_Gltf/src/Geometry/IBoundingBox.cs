/*
 * Declares a cloneable box with Min and Max coordinate arrays, an Unset flag, and merging with
 * another box.
 */
using System;

namespace ElviDex.Public.Geometry
{
    public interface IBoundingBox : ICloneable
    {
        bool Unset { get; }
        double[] Min { get; }
        double[] Max { get; }
        IBoundingBox Merge(IBoundingBox other);
    }
}
