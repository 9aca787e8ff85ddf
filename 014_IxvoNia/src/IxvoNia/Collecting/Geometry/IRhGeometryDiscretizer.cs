using Rhino.Geometry;

namespace ElviDex.Common.Rhino.Geometry
{
  /// <summary>
  /// Turns geometry into the discrete kinds glTF holds: meshes, polylines and points.
  /// </summary>
  public interface IRhGeometryDiscretizer
  {
    bool TryConvertToPoint(object geometry, out Point3d point);
    bool TryConvertToPolyline(object geometry, out Polyline polyline);
    bool TryConvertToMesh(object geometry, out Mesh mesh);
    bool CanBeConvertedToMesh(object geometry);
    bool CanBeConvertedToPolyline(object geometry);
    bool CanBeConvertedToPoint(object geometry);
  }
}
