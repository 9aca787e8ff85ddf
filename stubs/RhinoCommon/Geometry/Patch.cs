// Stand-in for RhinoCommon's Mesh.CreatePatch (Rhino.Geometry): the outer boundary (or a surface's perimeter) and the
// inner boundary holes are triangulated by ear clipping in the boundary's best-fit plane. Inner both-side curves,
// inner points and pulling back onto the surface need Rhino's constrained mesher and are not applied here.
namespace Rhino.Geometry
{
  public partial class Mesh
  {
    public static Mesh CreatePatch(Polyline outerBoundary, double angleToleranceRadians, Surface pullbackSurface, IEnumerable<Curve> innerBoundaryCurves,
      IEnumerable<Curve> innerBothSideCurves, IEnumerable<Point3d> innerPoints, bool trimback, int divisions)
    {
      bool fromSurface = outerBoundary == null;
      if (fromSurface)
      {
        if (pullbackSurface == null) return null;
        outerBoundary = Perimeter(pullbackSurface, Math.Max(1, divisions));
      }
      var outer = Open(outerBoundary);
      if (outer.Count < 3 || Plane.FitPlaneToPoints(outer, out var plane) == PlaneFitResult.Failure) return null;
      var holes = (innerBoundaryCurves ?? Enumerable.Empty<Curve>()).Where(c => c != null && c.IsClosed)
        .Select(c => Open(c.TryGetPolyline(out var p) ? p : c.ToPolyline(0, angleToleranceRadians > 0 ? angleToleranceRadians : 0.1, 0, 0).ToPolyline())).Where(h => h.Count >= 3).ToList();

      var points = new List<Point3d>(outer); foreach (var h in holes) points.AddRange(h);
      var uv = points.Select(p => { plane.ClosestParameter(p, out var s, out var t); return new Point2d(s, t); }).ToList();
      var ring = Enumerable.Range(0, outer.Count).ToList();
      if (Area(ring, uv) < 0) ring.Reverse();
      int start = outer.Count;
      var holeRings = holes.Select(h => { var r = Enumerable.Range(start, h.Count).ToList(); start += h.Count; if (Area(r, uv) > 0) r.Reverse(); return r; })
        .OrderByDescending(r => r.Max(i => uv[i].X)).ToList();
      foreach (var h in holeRings) ring = Bridge(ring, h, uv);

      var mesh = new Mesh();
      foreach (var p in points) mesh.Vertices.Add(p);
      foreach (var (a, b, c) in EarClip(ring, uv)) mesh.Faces.AddFace(a, b, c);
      if (fromSurface && trimback)
      {
        var boundary = new HashSet<int>(Enumerable.Range(0, outer.Count));
        mesh.Faces.DeleteFaces(Enumerable.Range(0, mesh.Faces.Count).Where(i => { var f = mesh.Faces[i]; return boundary.Contains(f.A) || boundary.Contains(f.B) || boundary.Contains(f.C); }).ToList());
        mesh.Compact();
      }
      if (mesh.Faces.Count == 0) return null;
      mesh.Normals.ComputeNormals();
      return mesh;
    }

    static List<Point3d> Open(Polyline p)
    {
      var l = p.ToList();
      if (l.Count > 1 && l[0].DistanceTo(l[l.Count - 1]) <= RhinoMath.ZeroTolerance) l.RemoveAt(l.Count - 1);
      return l;
    }
    static Polyline Perimeter(Surface s, int divisions)
    {
      Interval u = s.Domain(0), v = s.Domain(1);
      var pts = new Polyline();
      for (int i = 0; i < divisions; i++) pts.Add(s.PointAt(u.ParameterAt((double)i / divisions), v.T0));
      for (int i = 0; i < divisions; i++) pts.Add(s.PointAt(u.T1, v.ParameterAt((double)i / divisions)));
      for (int i = 0; i < divisions; i++) pts.Add(s.PointAt(u.ParameterAt(1 - (double)i / divisions), v.T1));
      for (int i = 0; i < divisions; i++) pts.Add(s.PointAt(u.T0, v.ParameterAt(1 - (double)i / divisions)));
      pts.Add(pts[0]);
      return pts;
    }
    static double Cross(Point2d o, Point2d a, Point2d b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
    static double Area(List<int> ring, List<Point2d> uv)
    {
      double a = 0;
      for (int i = 0; i < ring.Count; i++) { var p = uv[ring[i]]; var q = uv[ring[(i + 1) % ring.Count]]; a += p.X * q.Y - q.X * p.Y; }
      return a / 2;
    }
    static bool SegmentsCross(Point2d a, Point2d b, Point2d c, Point2d d)
    {
      double d1 = Cross(c, d, a), d2 = Cross(c, d, b), d3 = Cross(a, b, c), d4 = Cross(a, b, d);
      return ((d1 > 1e-12 && d2 < -1e-12) || (d1 < -1e-12 && d2 > 1e-12)) && ((d3 > 1e-12 && d4 < -1e-12) || (d3 < -1e-12 && d4 > 1e-12));
    }
    /// <summary>Joins a hole to the ring through the nearest ring vertex its rightmost vertex can see.</summary>
    static List<int> Bridge(List<int> ring, List<int> hole, List<Point2d> uv)
    {
      int hm = hole.OrderByDescending(i => uv[i].X).First();
      var m = uv[hm];
      int best = -1; double bestD = double.MaxValue;
      for (int k = 0; k < ring.Count; k++)
      {
        var v = uv[ring[k]]; var d = v.DistanceTo(m);
        if (d >= bestD) continue;
        bool visible = true;
        for (int e = 0; e < ring.Count && visible; e++) if (SegmentsCross(m, v, uv[ring[e]], uv[ring[(e + 1) % ring.Count]])) visible = false;
        for (int e = 0; e < hole.Count && visible; e++) if (SegmentsCross(m, v, uv[hole[e]], uv[hole[(e + 1) % hole.Count]])) visible = false;
        if (visible) { best = k; bestD = d; }
      }
      if (best < 0) return ring;
      int hs = hole.IndexOf(hm);
      var joined = ring.Take(best + 1).ToList();
      for (int i = 0; i <= hole.Count; i++) joined.Add(hole[(hs + i) % hole.Count]);
      joined.AddRange(ring.Skip(best));
      return joined;
    }
    static IEnumerable<(int, int, int)> EarClip(List<int> ring, List<Point2d> uv)
    {
      var r = new List<int>(ring);
      int guard = 0;
      while (r.Count > 3 && guard++ < 100000)
      {
        bool clipped = false;
        for (int i = 0; i < r.Count && !clipped; i++)
        {
          int a = r[(i + r.Count - 1) % r.Count], b = r[i], c = r[(i + 1) % r.Count];
          if (Cross(uv[a], uv[b], uv[c]) <= 1e-14) continue;
          bool inside = false;
          foreach (var p in r)
          {
            if (p == a || p == b || p == c || uv[p] == uv[a] || uv[p] == uv[b] || uv[p] == uv[c]) continue;
            if (Cross(uv[a], uv[b], uv[p]) > 0 && Cross(uv[b], uv[c], uv[p]) > 0 && Cross(uv[c], uv[a], uv[p]) > 0) { inside = true; break; }
          }
          if (inside) continue;
          yield return (a, b, c);
          r.RemoveAt(i); clipped = true;
        }
        if (!clipped) break;
      }
      if (r.Count == 3) yield return (r[0], r[1], r[2]);
    }
  }
}
