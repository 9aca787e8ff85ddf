using System;
using System.Linq;

namespace ElviDex.Public.Geometry
{
    /// <summary>
    /// An axis-aligned bounding box given by its minimum and maximum coordinates; unset when it has none.
    /// </summary>
    public class SdBoundingBox : IBoundingBox
    {
        public SdBoundingBox(double[] min, double[] max)
        {
            Min = min;
            Max = max;
        }

        public bool Unset => Min == null || Max == null;

        public double[] Min { get; }

        public double[] Max { get; }

        /// <summary>
        /// The box holding both boxes (an unset box adds nothing).
        /// </summary>
        public IBoundingBox Merge(IBoundingBox other)
        {
            if (other == null || other.Unset)
                return (IBoundingBox)Clone();
            if (Unset)
                return (IBoundingBox)other.Clone();
            return new SdBoundingBox(
                Min.Zip(other.Min, Math.Min).ToArray(),
                Max.Zip(other.Max, Math.Max).ToArray());
        }

        public object Clone()
        {
            return new SdBoundingBox((double[])Min?.Clone(), (double[])Max?.Clone());
        }
    }

    public class BoundingBoxFactory : IBoundingBoxFactory
    {
        public IBoundingBox BoundingBox(double[] min = null, double[] max = null)
        {
            return new SdBoundingBox(min, max);
        }
    }
}
