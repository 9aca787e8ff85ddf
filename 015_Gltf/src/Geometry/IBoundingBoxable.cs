/*
 * Declares an object that may carry a bounding box, with HasBoundingBox as its flag.
 */
namespace ElviDex.Public.Geometry
{
    public interface IBoundingBoxable
    {
        bool HasBoundingBox { get; }
        IBoundingBox BoundingBox { get; }
    }
}
