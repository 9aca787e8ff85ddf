namespace ElviDex.Public.Geometry
{
    /// <summary>
    /// Factory for bounding boxes; both corner arrays are optional and default to null when
    /// omitted.
    /// </summary>
    public interface IBoundingBoxFactory
    {
        /// <summary>
        /// Creates a new instance of a <see cref="IBoundingBox"/>
        /// </summary>
        /// <param name="min">Point defining minimum coordinates of this bounding box.</param>
        /// <param name="max">Point defining maximum coordinates of this bounding box.</param>
        IBoundingBox BoundingBox(double[] min = null, double[] max = null);
    }
}
