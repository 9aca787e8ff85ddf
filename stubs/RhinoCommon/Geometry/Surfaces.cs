// Stand-in for RhinoCommon's surfaces and B-reps (Rhino.Geometry): NURBS surfaces evaluated by tensor-product
// de Boor, the quadric shapes as exact rational surfaces of revolution, and B-reps as lists of untrimmed faces.
// Trimming, booleans, joining and the other operations of Rhino's geometry kernel are not here.
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{

  [Serializable]
  public abstract class Surface : GeometryBase
  {
    public override ObjectType ObjectType => ObjectType.Surface;
    public abstract Interval Domain(int direction);
    public abstract Point3d PointAt(double u, double v);
    public abstract NurbsSurface ToNurbsSurface();
    /// <summary>
    /// Any surface type that does not override this, including BrepFace and Extrusion, reports
    /// false in this stub even when it wraps round, whereas Rhino reports whether the surface is
    /// actually closed in that direction.
    /// </summary>
    public virtual bool IsClosed(int direction) => false;
    public bool TryGetPlane(out Plane plane, double tolerance = RhinoMath.ZeroTolerance)
    {
      var pts = Grid(8, 8).ToList();
      var ok = Plane.FitPlaneToPoints(pts, out plane) != PlaneFitResult.Failure;
      // the plane's normal points where the surface's normal (du x dv) does
      Interval du = Domain(0), dv = Domain(1);
      var mid = PointAt(du.Mid, dv.Mid);
      if (ok && plane.Normal * Vector3d.CrossProduct(PointAt(du.ParameterAt(0.75), dv.Mid) - mid, PointAt(du.Mid, dv.ParameterAt(0.75)) - mid) < 0) plane.Flip();
      var pl = plane;
      return ok && pts.All(p => System.Math.Abs(pl.DistanceTo(p)) <= System.Math.Max(tolerance, 1e-9));
    }
    internal IEnumerable<Point3d> Grid(int nu, int nv)
    {
      Interval du = Domain(0), dv = Domain(1);
      for (int j = 0; j <= nv; j++) for (int i = 0; i <= nu; i++) yield return PointAt(du.ParameterAt((double)i / nu), dv.ParameterAt((double)j / nv));
    }
    /// <summary>
    /// The accurate box here comes only from a 17 by 17 grid of surface samples, so it can fall
    /// short of bulges that lie between samples, while Rhino computes the true extent of the
    /// surface.
    /// </summary>
    public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Grid(16, 16));
    public virtual Brep ToBrep() => Brep.CreateFromSurface(this);
    /// <summary>
    /// This stub always answers 1, meaning an exact NURBS form; Rhino answers 0 when no NURBS form
    /// can be made, 1 when the form is exact, and 2 when it is exact but parameterized differently.
    /// </summary>
    public int HasNurbsForm() => 1;
    /// <summary>Closed all round: closed in u, and in v closed or collapsing to a point at both ends (a sphere, a torus).</summary>
    public bool IsSolid => IsClosed(0) && (IsClosed(1) || (Collapsed(Domain(1).T0) && Collapsed(Domain(1).T1)));
    bool Collapsed(double v) { var du = Domain(0); var p = PointAt(du.T0, v); return Enumerable.Range(1, 8).All(i => PointAt(du.ParameterAt(i / 8.0), v).DistanceTo(p) <= 1e-9); }
    public bool IsSphere(double tolerance = RhinoMath.ZeroTolerance) => TryGetSphere(out _, tolerance);
    public bool IsCylinder(double tolerance = RhinoMath.ZeroTolerance) => TryGetCylinder(out _, tolerance);
    /// <summary>A sphere through the surface's samples: centred on their bounding box, all at one distance.</summary>
    public bool TryGetSphere(out Sphere sphere, double tolerance = RhinoMath.ZeroTolerance)
    {
      sphere = default;
      var pts = Grid(8, 8).ToList(); var c = new BoundingBox(pts).Center; var r = c.DistanceTo(pts[0]);
      if (r <= 0 || !pts.All(p => Math.Abs(p.DistanceTo(c) - r) <= Math.Max(tolerance, 1e-9))) return false;
      sphere = new Sphere(c, r); return true;
    }
    /// <summary>A cylinder: the iso-curves at both ends of v are circles of one radius on one axis.</summary>
    public bool TryGetCylinder(out Cylinder cylinder, double tolerance = RhinoMath.ZeroTolerance)
    {
      cylinder = default;
      Interval du = Domain(0), dv = Domain(1); var tol = Math.Max(tolerance, 1e-9);
      IList<Point3d> Iso(double v) => Enumerable.Range(0, 17).Select(i => PointAt(du.ParameterAt(i / 16.0), v)).ToList();
      if (!FitCircle(Iso(dv.T0), tol, out var c0) || !FitCircle(Iso(dv.T1), tol, out var c1)) return false;
      var axis = c1.Center - c0.Center;
      if (Math.Abs(c0.Radius - c1.Radius) > tol || axis.IsTiny() || c0.Normal.IsParallelTo(axis, 1e-6) == 0) return false;
      var plane = new Plane(c0.Center, axis);
      cylinder = new Cylinder(new Circle(plane, c0.Radius), axis.Length);
      return true;
    }
    internal static bool FitCircle(IList<Point3d> pts, double tolerance, out Circle circle)
    {
      circle = default;
      if (pts.Count < 3) return false;
      Point3d a = pts[0], b = pts[pts.Count / 3], c = pts[2 * pts.Count / 3];
      if (Vector3d.CrossProduct(b - a, c - a).IsTiny(1e-12)) return false;
      var arc = new Arc(a, b, c); var fit = new Circle(arc.Plane, arc.Radius);
      if (!pts.All(p => Math.Abs(p.DistanceTo(fit.Center) - fit.Radius) <= tolerance && Math.Abs(fit.Plane.DistanceTo(p)) <= tolerance)) return false;
      circle = fit; return true;
    }
  }

  [Serializable]
  public class NurbsSurface : Surface
  {
    internal NurbsSurface(int dimension, bool rational, int orderU, int orderV, int countU, int countV)
    {
      Dimension = dimension; m_rational = rational; OrderU = orderU; OrderV = orderV;
      Points = new NurbsSurfacePointList(countU, countV);
      KnotsU = new NurbsSurfaceKnotList(countU, orderU); KnotsV = new NurbsSurfaceKnotList(countV, orderV);
    }
    bool m_rational;
    public static NurbsSurface Create(int dimension, bool isRational, int orderU, int orderV, int controlPointCountU, int controlPointCountV) =>
      orderU < 2 || orderV < 2 || controlPointCountU < orderU || controlPointCountV < orderV ? null : new NurbsSurface(dimension, isRational, orderU, orderV, controlPointCountU, controlPointCountV);
    public int Dimension { get; }
    public int OrderU { get; }
    public int OrderV { get; }
    public bool IsRational => m_rational || Points.Any(p => p.Weight != 1.0);
    public NurbsSurfacePointList Points { get; }
    public NurbsSurfaceKnotList KnotsU { get; }
    public NurbsSurfaceKnotList KnotsV { get; }
    public override Interval Domain(int direction)
    {
      var k = direction == 0 ? KnotsU : KnotsV; var order = direction == 0 ? OrderU : OrderV; var count = direction == 0 ? Points.CountU : Points.CountV;
      return new Interval(k[order - 2], k[count - 1]);
    }
    public override bool IsClosed(int direction)
    {
      Interval du = Domain(0), dv = Domain(1);
      return Enumerable.Range(0, 9).All(i => direction == 0
        ? PointAt(du.T0, dv.ParameterAt(i / 8.0)).DistanceTo(PointAt(du.T1, dv.ParameterAt(i / 8.0))) <= 1e-9
        : PointAt(du.ParameterAt(i / 8.0), dv.T0).DistanceTo(PointAt(du.ParameterAt(i / 8.0), dv.T1)) <= 1e-9);
    }
    public override Point3d PointAt(double u, double v)
    {
      var Nu = NurbsCurve.Basis(KnotsU.Full(), OrderU - 1, Points.CountU - 1, u);
      var Nv = NurbsCurve.Basis(KnotsV.Full(), OrderV - 1, Points.CountV - 1, v);
      double x = 0, y = 0, z = 0, w = 0;
      for (int i = 0; i < Nu.Length; i++)
      {
        if (Nu[i] == 0) continue;
        for (int j = 0; j < Nv.Length; j++)
        {
          if (Nv[j] == 0) continue;
          var cp = Points.GetControlPoint(i, j); var f = Nu[i] * Nv[j] * cp.Weight;
          x += f * cp.Location.X; y += f * cp.Location.Y; z += f * cp.Location.Z; w += f;
        }
      }
      return w == 0 ? Point3d.Unset : new Point3d(x / w, y / w, z / w);
    }
    public override NurbsSurface ToNurbsSurface() => (NurbsSurface)Duplicate();
    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < Points.CountU; i++) for (int j = 0; j < Points.CountV; j++) { var p = Points.GetControlPoint(i, j); Points.SetControlPoint(i, j, new ControlPoint(xform * p.Location, p.Weight)); }
      return true;
    }
    public override BoundingBox GetBoundingBox(bool accurate) => accurate ? base.GetBoundingBox(true) : new BoundingBox(Points.Select(p => p.Location));
    protected override GeometryBase DuplicateGeometry()
    {
      var s = new NurbsSurface(Dimension, m_rational, OrderU, OrderV, Points.CountU, Points.CountV);
      for (int i = 0; i < Points.CountU; i++) for (int j = 0; j < Points.CountV; j++) s.Points.SetControlPoint(i, j, Points.GetControlPoint(i, j));
      for (int i = 0; i < KnotsU.Count; i++) s.KnotsU[i] = KnotsU[i];
      for (int i = 0; i < KnotsV.Count; i++) s.KnotsV[i] = KnotsV[i];
      return s;
    }

    /// <summary>A bilinear patch through four corners (a, b, c, d counter-clockwise).</summary>
    public static NurbsSurface CreateFromCorners(Point3d a, Point3d b, Point3d c, Point3d d)
    {
      var s = new NurbsSurface(3, false, 2, 2, 2, 2);
      s.Points.SetPoint(0, 0, a); s.Points.SetPoint(1, 0, b); s.Points.SetPoint(1, 1, c); s.Points.SetPoint(0, 1, d);
      return s;
    }

    static readonly double W = System.Math.Sqrt(0.5);
    internal static NurbsSurface FromShape(Sphere s) =>
      Revolve(s.EquatorialPlane, new[] { (0.0, -s.Radius, 1.0), (s.Radius, -s.Radius, W), (s.Radius, 0.0, 1.0), (s.Radius, s.Radius, W), (0.0, s.Radius, 1.0) }, 3, new[] { -System.Math.PI / 2, -System.Math.PI / 2, 0, 0, System.Math.PI / 2, System.Math.PI / 2 });
    internal static NurbsSurface FromShape(Cylinder c) => Revolve(c.BasePlane, new[] { (c.Radius, c.Height1, 1.0), (c.Radius, c.Height2, 1.0) }, 2, new[] { c.Height1, c.Height2 });
    internal static NurbsSurface FromShape(Cone c) => Revolve(c.Plane, new[] { (0.0, 0.0, 1.0), (c.Radius, c.Height, 1.0) }, 2, new[] { 0.0, System.Math.Sqrt(c.Radius * c.Radius + c.Height * c.Height) });
    internal static NurbsSurface FromShape(Torus t)
    {
      var profile = UnitCircle.Select(c => (t.MajorRadius + t.MinorRadius * c.x, t.MinorRadius * c.y, c.w)).ToArray();
      return Revolve(t.Plane, profile, 3, CircleKnots);
    }
    static readonly (double x, double y, double w)[] UnitCircle = { (1, 0, 1), (1, 1, W), (0, 1, 1), (-1, 1, W), (-1, 0, 1), (-1, -1, W), (0, -1, 1), (1, -1, W), (1, 0, 1) };
    static readonly double[] CircleKnots = { 0, 0, System.Math.PI / 2, System.Math.PI / 2, System.Math.PI, System.Math.PI, 3 * System.Math.PI / 2, 3 * System.Math.PI / 2, 2 * System.Math.PI, 2 * System.Math.PI };
    /// <summary>Revolves a profile given in the plane's (radius, height) coordinates a full turn about the plane's z axis.</summary>
    static NurbsSurface Revolve(Plane plane, (double r, double z, double w)[] profile, int profileOrder, double[] profileKnots)
    {
      var s = new NurbsSurface(3, true, 3, profileOrder, UnitCircle.Length, profile.Length);
      for (int i = 0; i < UnitCircle.Length; i++)
        for (int j = 0; j < profile.Length; j++)
        {
          var c = UnitCircle[i]; var p = profile[j];
          s.Points.SetControlPoint(i, j, new ControlPoint(plane.PointAt(p.r * c.x, p.r * c.y, p.z), p.w * c.w));
        }
      for (int i = 0; i < CircleKnots.Length; i++) s.KnotsU[i] = CircleKnots[i];
      for (int i = 0; i < profileKnots.Length; i++) s.KnotsV[i] = profileKnots[i];
      return s;
    }
  }

  [Serializable]
  public class PlaneSurface : NurbsSurface
  {
    public PlaneSurface(Plane plane, Interval xExtents, Interval yExtents) : base(3, false, 2, 2, 2, 2)
    {
      Points.SetPoint(0, 0, plane.PointAt(xExtents.T0, yExtents.T0)); Points.SetPoint(1, 0, plane.PointAt(xExtents.T1, yExtents.T0));
      Points.SetPoint(1, 1, plane.PointAt(xExtents.T1, yExtents.T1)); Points.SetPoint(0, 1, plane.PointAt(xExtents.T0, yExtents.T1));
      KnotsU[0] = xExtents.T0; KnotsU[1] = xExtents.T1; KnotsV[0] = yExtents.T0; KnotsV[1] = yExtents.T1;
    }
  }

  /// <summary>A face of a B-rep: an untrimmed surface.</summary>
  [Serializable]
  public class BrepFace : Surface
  {
    internal BrepFace(Brep brep, int index, NurbsSurface surface) { Brep = brep; FaceIndex = index; UnderlyingSurface = surface; }
    public Brep Brep { get; }
    public int FaceIndex { get; }
    internal NurbsSurface UnderlyingSurface { get; set; }
    public bool OrientationIsReversed { get; set; }
    public Surface DuplicateSurface() => (Surface)UnderlyingSurface.Duplicate();
    public Brep DuplicateFace(bool duplicateMeshes) => Brep.CreateFromSurface(UnderlyingSurface);
    public override Interval Domain(int direction) => UnderlyingSurface.Domain(direction);
    public override Point3d PointAt(double u, double v) => UnderlyingSurface.PointAt(u, v);
    public override NurbsSurface ToNurbsSurface() => UnderlyingSurface.ToNurbsSurface();
    public override bool Transform(Transform xform) => UnderlyingSurface.Transform(xform);
    protected override GeometryBase DuplicateGeometry() => new BrepFace(null, FaceIndex, (NurbsSurface)UnderlyingSurface.Duplicate());
  }

  [Serializable]
  public class Brep : GeometryBase
  {
    public Brep() { Faces = new BrepFaceList(this); }
    public override ObjectType ObjectType => ObjectType.Brep;
    public BrepFaceList Faces { get; }
    public List<Surface> Surfaces => Faces.Select(f => (Surface)f.UnderlyingSurface).ToList();
    public bool IsSolid { get; internal set; }
    public bool IsSurface => Faces.Count == 1;
    /// <summary>
    /// Only the presence of at least one face is checked here, whereas Rhino's IsValid checks the
    /// B-rep's whole topology and geometry.
    /// </summary>
    public override bool IsValid => Faces.Count > 0;
    internal BrepFace AddFace(NurbsSurface surface) { var f = new BrepFace(this, Faces.Count, surface); Faces.Add(f); return f; }
    public override BoundingBox GetBoundingBox(bool accurate) { var b = BoundingBox.Unset; foreach (var f in Faces) b.Union(f.GetBoundingBox(accurate)); return b; }
    public override bool Transform(Transform xform) { foreach (var f in Faces) f.Transform(xform); return true; }
    public Brep DuplicateBrep() => (Brep)Duplicate();
    /// <summary>Faces here are untrimmed surfaces: there is nothing to standardize, compact or remove.</summary>
    public void Standardize() { }
    public bool Compact() => true;
    public Brep RemoveHoles(double tolerance) => DuplicateBrep();
    protected override GeometryBase DuplicateGeometry() { var b = new Brep { IsSolid = IsSolid }; foreach (var f in Faces) b.AddFace((NurbsSurface)f.UnderlyingSurface.Duplicate()); return b; }

    public static Brep CreateFromSurface(Surface surface)
    {
      if (surface == null) return null;
      var b = new Brep(); b.AddFace(surface.ToNurbsSurface()); return b;
    }
    public static Brep CreateFromBox(BoundingBox box) => CreateFromBox(new Box(box));
    public static Brep CreateFromBox(Box box) => box.IsValid ? CreateFromBox(box.GetCorners()) : null;
    public static Brep CreateFromBox(IEnumerable<Point3d> corners)
    {
      // six bilinear faces, each wound so its normal points out of the box
      var c = corners.ToArray(); if (c.Length != 8) return null;
      var b = new Brep { IsSolid = true };
      int[][] quads = { new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 }, new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 } };
      foreach (var q in quads) b.AddFace(NurbsSurface.CreateFromCorners(c[q[0]], c[q[1]], c[q[2]], c[q[3]]));
      return b;
    }
    /// <summary>
    /// IsSolid is never set on this path, so the sphere B-rep reports false here, while in Rhino a
    /// sphere B-rep is closed and reports IsSolid true.
    /// </summary>
    public static Brep CreateFromSphere(Sphere sphere) => FromShape(sphere);
    /// <summary>
    /// capBottom and capTop are ignored, so only the open side surface is made; Rhino adds the end
    /// disks when they are asked for.
    /// </summary>
    public static Brep CreateFromCylinder(Cylinder cylinder, bool capBottom, bool capTop) => FromShape(cylinder);
    internal static Brep FromShape(Sphere s) => Solid(NurbsSurface.FromShape(s));
    internal static Brep FromShape(Cylinder c) => Solid(NurbsSurface.FromShape(c));
    internal static Brep FromShape(Cone c) => Solid(NurbsSurface.FromShape(c));
    static Brep Solid(NurbsSurface s) { var b = new Brep(); b.AddFace(s); return b; }
  }

  /// <summary>An extrusion as plain data: a profile curve swept along a straight path.</summary>
  [Serializable]
  public class Extrusion : Surface
  {
    public Extrusion() { }
    public Curve Profile { get; private set; }
    public Point3d PathStart { get; private set; }
    public Point3d PathEnd { get; private set; }
    public bool IsCapped { get; private set; }
    public override ObjectType ObjectType => ObjectType.Extrusion;
    public override Interval Domain(int direction) => direction == 0 ? Profile.Domain : new Interval(0, PathStart.DistanceTo(PathEnd));
    public override Point3d PointAt(double u, double v) => Profile.PointAt(u) + (PathEnd - PathStart) * Domain(1).NormalizedParameterAt(v);
    public override NurbsSurface ToNurbsSurface()
    {
      var p = Profile.ToNurbsCurve(); var d = PathEnd - PathStart;
      var s = new NurbsSurface(3, p.IsRational, p.Order, 2, p.Points.Count, 2);
      for (int i = 0; i < p.Points.Count; i++) { var cp = p.Points[i]; s.Points.SetControlPoint(i, 0, cp); s.Points.SetControlPoint(i, 1, new ControlPoint(cp.Location + d, cp.Weight)); }
      for (int i = 0; i < p.Knots.Count; i++) s.KnotsU[i] = p.Knots[i];
      s.KnotsV[0] = 0; s.KnotsV[1] = d.Length;
      return s;
    }
    /// <summary>
    /// The B-rep gets only the swept side surface even when IsCapped is true, whereas Rhino's
    /// Extrusion.ToBrep includes the end caps of a capped extrusion.
    /// </summary>
    public override Brep ToBrep() => Brep.CreateFromSurface(ToNurbsSurface());
    public override bool Transform(Transform xform) { Profile.Transform(xform); PathStart = xform * PathStart; PathEnd = xform * PathEnd; return true; }
    protected override GeometryBase DuplicateGeometry() => new Extrusion { Profile = Profile?.DuplicateCurve(), PathStart = PathStart, PathEnd = PathEnd, IsCapped = IsCapped };
  }

  /// <summary>A SubD as plain data: its control net. Subdivision itself is Rhino's kernel and is not here.</summary>
  [Serializable]
  public class SubD : GeometryBase
  {
    internal Mesh ControlNet { get; set; } = new Mesh();
    public override ObjectType ObjectType => ObjectType.SubD;
    public override BoundingBox GetBoundingBox(bool accurate) => ControlNet.GetBoundingBox(accurate);
    public override bool Transform(Transform xform) => ControlNet.Transform(xform);
    protected override GeometryBase DuplicateGeometry() => new SubD { ControlNet = ControlNet.DuplicateMesh() };
  }

  public enum MeshingParameterTextureRange { Unknown = 0, PackedScaledNormalized = 2 }

  public class MeshingParameters
  {
    public MeshingParameters() { }
    public static MeshingParameters Default => new MeshingParameters();
    public static MeshingParameters FastRenderMesh => new MeshingParameters { GridMinCount = 8 };
    public int GridMinCount { get; set; } = 16;
    public int GridMaxCount { get; set; }
    public double GridAngle { get; set; }
    public double GridAspectRatio { get; set; }
    public double MaximumEdgeLength { get; set; }
    public double MinimumEdgeLength { get; set; }
    public double Tolerance { get; set; }
    public double RelativeTolerance { get; set; }
    public double MinimumTolerance { get; set; }
    public double RefineAngle { get; set; }
    public double GridAmplification { get; set; } = 1.0;
    public bool RefineGrid { get; set; }
    public bool JaggedSeams { get; set; }
    public bool SimplePlanes { get; set; }
    public bool ComputeCurvature { get; set; }
    public bool ClosedObjectPostProcess { get; set; }
    public MeshingParameterTextureRange TextureRange { get; set; } = MeshingParameterTextureRange.PackedScaledNormalized;
  }
}

namespace Rhino.Geometry.Collections
{
  [Serializable]
  public class BrepFaceList : List<BrepFace>
  {
    internal BrepFaceList(Brep owner) { }
    /// <summary>Untrimmed faces have nothing to shrink.</summary>
    public bool ShrinkFaces() => true;
  }

  [Serializable]
  public class NurbsSurfacePointList : IEnumerable<ControlPoint>
  {
    readonly ControlPoint[,] m_points;
    internal NurbsSurfacePointList(int countU, int countV)
    {
      m_points = new ControlPoint[countU, countV];
      for (int i = 0; i < countU; i++) for (int j = 0; j < countV; j++) m_points[i, j] = new ControlPoint(Point3d.Origin);
    }
    public int CountU => m_points.GetLength(0);
    public int CountV => m_points.GetLength(1);
    public ControlPoint GetControlPoint(int u, int v) => m_points[u, v];
    public bool SetControlPoint(int u, int v, ControlPoint cp) { m_points[u, v] = cp; return true; }
    public bool SetControlPoint(int u, int v, Point3d cp) => SetPoint(u, v, cp);
    public bool SetPoint(int u, int v, Point3d point) { m_points[u, v] = new ControlPoint(point, m_points[u, v].Weight); return true; }
    public bool SetPoint(int u, int v, Point3d point, double weight) { m_points[u, v] = new ControlPoint(point, weight); return true; }
    public IEnumerator<ControlPoint> GetEnumerator() { for (int j = 0; j < CountV; j++) for (int i = 0; i < CountU; i++) yield return m_points[i, j]; }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }

  [Serializable]
  public class NurbsSurfaceKnotList : IEnumerable<double>
  {
    readonly double[] m_knots;
    internal NurbsSurfaceKnotList(int pointCount, int order)
    {
      m_knots = new double[pointCount + order - 2];
      for (int i = 0; i < m_knots.Length; i++) m_knots[i] = System.Math.Min(System.Math.Max(i - (order - 2), 0), pointCount - order + 1);
    }
    public int Count => m_knots.Length;
    public double this[int index] { get => m_knots[index]; set => m_knots[index] = value; }
    internal double[] Full()
    {
      var U = new double[m_knots.Length + 2];
      U[0] = m_knots[0]; U[U.Length - 1] = m_knots[m_knots.Length - 1];
      Array.Copy(m_knots, 0, U, 1, m_knots.Length);
      return U;
    }
    public IEnumerator<double> GetEnumerator() => ((IEnumerable<double>)m_knots).GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
