// Stand-in for RhinoCommon's area and volume mass properties (Rhino.Geometry): computed on meshes (B-reps through
// their grid meshes): area and area centroid from the triangles, volume and volume centroid by the divergence theorem.
namespace Rhino.Geometry
{
  public class AreaMassProperties
  {
    AreaMassProperties(double area, Point3d centroid) { Area = area; Centroid = centroid; }
    public double Area { get; }
    public Point3d Centroid { get; }
    public static AreaMassProperties Compute(Brep brep) { var m = new Mesh(); m.Append(Mesh.CreateFromBrep(brep)); return Compute(m); }
    public static AreaMassProperties Compute(Mesh mesh)
    {
      if (mesh == null) return null;
      double area = 0; var c = new Vector3d();
      foreach (var (a, b, d) in MassTriangles.Of(mesh))
      {
        var t = 0.5 * Vector3d.CrossProduct(b - a, d - a).Length;
        area += t; c += t * new Vector3d((a.X + b.X + d.X) / 3, (a.Y + b.Y + d.Y) / 3, (a.Z + b.Z + d.Z) / 3);
      }
      return new AreaMassProperties(area, area > 0 ? new Point3d(c / area) : Point3d.Unset);
    }
  }

  public class VolumeMassProperties
  {
    VolumeMassProperties(double volume, Point3d centroid) { Volume = volume; Centroid = centroid; }
    public double Volume { get; }
    public Point3d Centroid { get; }
    public static VolumeMassProperties Compute(Brep brep) { var m = new Mesh(); m.Append(Mesh.CreateFromBrep(brep)); return Compute(m); }
    /// <summary>Signed tetrahedra from the origin to each triangle: exact for closed, consistently oriented meshes.</summary>
    public static VolumeMassProperties Compute(Mesh mesh)
    {
      if (mesh == null) return null;
      double v = 0; var c = new Vector3d();
      foreach (var (a, b, d) in MassTriangles.Of(mesh))
      {
        var t = (new Vector3d(a) * Vector3d.CrossProduct(new Vector3d(b), new Vector3d(d))) / 6.0;
        v += t; c += t * (new Vector3d(a) + new Vector3d(b) + new Vector3d(d)) / 4.0;
      }
      return new VolumeMassProperties(Math.Abs(v), v != 0 ? new Point3d(c / v) : Point3d.Unset);
    }
  }

  internal static class MassTriangles
  {
    public static IEnumerable<(Point3d, Point3d, Point3d)> Of(Mesh m)
    {
      foreach (var f in m.Faces)
      {
        Point3d a = m.Vertices.Point3dAt(f.A), b = m.Vertices.Point3dAt(f.B), c = m.Vertices.Point3dAt(f.C);
        yield return (a, b, c);
        if (f.IsQuad) yield return (a, c, m.Vertices.Point3dAt(f.D));
      }
    }
  }
}
