// Stand-in for RhinoCommon's curves (Rhino.Geometry): line, polyline, arc, NURBS (evaluated with de Boor's
// algorithm), poly and Bezier curves. Knot vectors follow Rhino's convention (cv count + degree - 1 knots).
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  [Flags]
  public enum CurveSimplifyOptions { All = 63 }

  public enum CurveKnotStyle { Uniform = 0, Chord = 1, ChordSquareRoot = 2, UniformPeriodic = 3, ChordSquareRootPeriodic = 5 }

  [Serializable]
  public abstract class Curve : GeometryBase
  {
    public override ObjectType ObjectType => ObjectType.Curve;
    public abstract Interval Domain { get; set; }
    public abstract Point3d PointAt(double t);
    public abstract NurbsCurve ToNurbsCurve();
    public virtual int Degree => 3;
    public virtual int Dimension => 3;
    public Point3d PointAtStart => PointAt(Domain.T0);
    public Point3d PointAtEnd => PointAt(Domain.T1);
    public virtual bool IsClosed => PointAtStart.DistanceTo(PointAtEnd) <= RhinoMath.ZeroTolerance;
    public virtual bool IsPeriodic => false;
    public virtual bool IsLinear(double tolerance = RhinoMath.ZeroTolerance)
    {
      var l = new Line(PointAtStart, PointAtEnd);
      return Samples(32).All(p => l.DistanceTo(p, true) <= tolerance);
    }
    public bool TryGetPlane(out Plane plane, double tolerance = RhinoMath.ZeroTolerance)
    {
      var pts = Samples(32).ToList();
      var r = Plane.FitPlaneToPoints(pts, out plane);
      if (r == PlaneFitResult.Failure) return false;
      var pl = plane;
      return pts.All(p => System.Math.Abs(pl.DistanceTo(p)) <= System.Math.Max(tolerance, 1e-9));
    }
    public virtual bool TryGetPolyline(out Polyline polyline) { polyline = null; return false; }
    /// <summary>Whether the curve lies on one arc (start, middle and end define it; every sample must be within the tolerance).</summary>
    public virtual bool TryGetArc(out Arc arc, double tolerance)
    {
      arc = default;
      var d = Domain; var s = PointAtStart; var m = PointAt(d.Mid); var e = PointAtEnd;
      if (IsClosed) { m = PointAt(d.ParameterAt(1.0 / 3)); e = PointAt(d.ParameterAt(2.0 / 3)); }
      if (Vector3d.CrossProduct(m - s, e - s).IsTiny(1e-12)) return false;
      var candidate = new Arc(s, m, e);
      var circle = new Circle(candidate.Plane, candidate.Radius);
      if (!Samples(64).All(p => Math.Abs(p.DistanceTo(circle.Center) - circle.Radius) <= tolerance && Math.Abs(circle.Plane.DistanceTo(p)) <= tolerance)) return false;
      arc = IsClosed ? new Arc(circle, 2 * Math.PI) : new Arc(s, m, PointAtEnd);
      return true;
    }
    public bool TryGetArc(out Arc arc) => TryGetArc(out arc, RhinoMath.ZeroTolerance);
    public bool TryGetCircle(out Circle circle) => TryGetCircle(out circle, RhinoMath.ZeroTolerance);
    public virtual bool TryGetCircle(out Circle circle, double tolerance)
    {
      circle = default;
      if (!IsClosed || !TryGetArc(out var arc, tolerance)) return false;
      circle = new Circle(arc); return true;
    }
    public bool IsArc() => TryGetArc(out _, RhinoMath.ZeroTolerance);
    public bool IsCircle() => TryGetCircle(out _, RhinoMath.ZeroTolerance);
    public bool IsPolyline() => TryGetPolyline(out _);
    /// <summary>
    /// Always 1 in this stub; in RhinoCommon the result is 0 when no NURBS form exists, 1 for an
    /// exact form with the same parameterization and 2 when the parameterization differs.
    /// </summary>
    public int HasNurbsForm() => 1;
    /// <summary>Simplification of the curve's definition (merging, rebuilding) is Rhino's kernel: the stand-in returns null, "no simpler curve".</summary>
    public Curve Simplify(CurveSimplifyOptions options, double distanceTolerance, double angleToleranceRadians) => null;
    /// <summary>A polyline within the tolerances: the polyline itself for polyline curves, else sampled and refined until
    /// every chord is within the distance and turning-angle tolerances, and no longer than the maximum length.</summary>
    public PolylineCurve ToPolyline(double tolerance, double angleTolerance, double minimumLength, double maximumLength)
    {
      // minimumLength is ignored in this stub, unlike Rhino, which honours it. Refinement also
      // stops at 4096 segments even if the tolerances are not met.
      if (TryGetPolyline(out var pl)) return new PolylineCurve(pl);
      var d = Domain;
      for (int n = 8; ; n *= 2)
      {
        var t = Enumerable.Range(0, n + 1).Select(i => d.ParameterAt((double)i / n)).ToArray();
        var pts = t.Select(PointAt).ToArray();
        bool ok = true;
        for (int i = 0; i < n && ok; i++)
        {
          var mid = PointAt(0.5 * (t[i] + t[i + 1]));
          if (tolerance > 0 && new Line(pts[i], pts[i + 1]).DistanceTo(mid, true) > tolerance) ok = false;
          if (angleTolerance > 0 && i > 0 && Vector3d.VectorAngle(pts[i] - pts[i - 1], pts[i + 1] - pts[i]) > angleTolerance) ok = false;
          if (maximumLength > 0 && pts[i].DistanceTo(pts[i + 1]) > maximumLength) ok = false;
        }
        if (ok || n >= 4096) return new PolylineCurve(pts);
      }
    }
    /// <summary>
    /// The tolerance is ignored in this stub and the length is a chord sum over 256 samples, so it
    /// comes out short on curved spans; Rhino integrates the length to the tolerance.
    /// </summary>
    public double GetLength(double fractionalTolerance) => GetLength();
    public virtual double GetLength()
    {
      var pts = Samples(256).ToList(); double l = 0;
      for (int i = 1; i < pts.Count; i++) l += pts[i - 1].DistanceTo(pts[i]);
      return l;
    }
    internal IEnumerable<Point3d> Samples(int count) { var d = Domain; return Enumerable.Range(0, count + 1).Select(i => PointAt(d.ParameterAt((double)i / count))); }
    /// <summary>
    /// Here the box bounds 129 samples, so it can miss extremes that fall between samples; Rhino's
    /// box encloses the whole curve.
    /// </summary>
    public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Samples(128));
    public Curve DuplicateCurve() => (Curve)Duplicate();
    /// <summary>
    /// Only LineCurve, PolylineCurve and NurbsCurve override this in this stub, so reversing an
    /// ArcCurve or a PolyCurve returns false and changes nothing; in Rhino any curve can be
    /// reversed.
    /// </summary>
    public virtual bool Reverse() => false;

    public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree, CurveKnotStyle knots)
    {
      // global interpolation (chord-length or uniform parameters, averaged knots), solved densely
      var q = points.ToList(); int n = q.Count - 1;
      if (n < 1) return null;
      var p = System.Math.Min(degree, n);
      var u = new double[n + 1];
      // Periodic knot styles are treated here like their open counterparts, so the result is never
      // periodic; in Rhino they give a closed periodic curve.
      if (knots == CurveKnotStyle.Uniform || knots == CurveKnotStyle.UniformPeriodic) for (int i = 0; i <= n; i++) u[i] = (double)i / n;
      else
      {
        var sq = knots == CurveKnotStyle.ChordSquareRoot || knots == CurveKnotStyle.ChordSquareRootPeriodic;
        double total = 0; var d = new double[n + 1];
        for (int i = 1; i <= n; i++) { var c = q[i].DistanceTo(q[i - 1]); d[i] = sq ? System.Math.Sqrt(c) : c; total += d[i]; }
        for (int i = 1; i <= n; i++) u[i] = total == 0 ? (double)i / n : u[i - 1] + d[i] / total;
        u[n] = 1;
      }
      var U = new double[n + p + 2];
      for (int i = 0; i <= p; i++) { U[i] = 0; U[n + p + 1 - i] = 1; }
      for (int j = 1; j <= n - p; j++) { double s = 0; for (int i = j; i < j + p; i++) s += u[i]; U[j + p] = s / p; }
      var a = new double[n + 1, n + 1];
      for (int i = 0; i <= n; i++) { var b = NurbsCurve.Basis(U, p, n, u[i]); for (int j = 0; j <= n; j++) a[i, j] = b[j]; }
      var cx = Solve(a, q.Select(x => x.X).ToArray()); var cy = Solve(a, q.Select(x => x.Y).ToArray()); var cz = Solve(a, q.Select(x => x.Z).ToArray());
      var crv = new NurbsCurve(3, false, p + 1, n + 1);
      for (int i = 0; i <= n; i++) crv.Points.SetPoint(i, new Point3d(cx[i], cy[i], cz[i]));
      for (int i = 0; i < crv.Knots.Count; i++) crv.Knots[i] = U[i + 1];
      return crv;
    }
    static double[] Solve(double[,] m, double[] rhs)
    {
      int n = rhs.Length; var a = (double[,])m.Clone(); var b = (double[])rhs.Clone();
      for (int c = 0; c < n; c++)
      {
        int piv = c; for (int r = c + 1; r < n; r++) if (System.Math.Abs(a[r, c]) > System.Math.Abs(a[piv, c])) piv = r;
        for (int k = 0; k < n; k++) (a[c, k], a[piv, k]) = (a[piv, k], a[c, k]);
        (b[c], b[piv]) = (b[piv], b[c]);
        for (int r = c + 1; r < n; r++) { var f = a[r, c] / a[c, c]; if (f == 0) continue; for (int k = c; k < n; k++) a[r, k] -= f * a[c, k]; b[r] -= f * b[c]; }
      }
      var x = new double[n];
      for (int r = n - 1; r >= 0; r--) { var s = b[r]; for (int k = r + 1; k < n; k++) s -= a[r, k] * x[k]; x[r] = s / a[r, r]; }
      return x;
    }
  }

  [Serializable]
  public class LineCurve : Curve
  {
    public LineCurve(Line line) { Line = line; Domain = new Interval(0, line.Length); }
    public LineCurve(Point3d from, Point3d to) : this(new Line(from, to)) { }
    public Line Line { get; set; }
    public override Interval Domain { get; set; }
    public override int Degree => 1;
    public override bool IsClosed => false;
    public override Point3d PointAt(double t) => Line.PointAt(Domain.NormalizedParameterAt(t));
    public override double GetLength() => Line.Length;
    public override bool TryGetPolyline(out Polyline polyline) { polyline = new Polyline(new[] { Line.From, Line.To }); return true; }
    public override bool Transform(Transform xform) { var l = Line; l.Transform(xform); Line = l; return true; }
    public override NurbsCurve ToNurbsCurve() => NurbsCurve.FromPoints(new[] { Line.From, Line.To }, 1, false, Domain);
    public override bool Reverse() { var l = Line; l.Flip(); Line = l; return true; }
    protected override GeometryBase DuplicateGeometry() => new LineCurve(Line) { Domain = Domain };
  }

  [Serializable]
  public class PolylineCurve : Curve
  {
    readonly Polyline m_points;
    public PolylineCurve(IEnumerable<Point3d> points) { m_points = new Polyline(points); Domain = new Interval(0, System.Math.Max(1, m_points.SegmentCount)); }
    public int PointCount => m_points.Count;
    public Point3d Point(int index) => m_points[index];
    public override Interval Domain { get; set; }
    public override int Degree => 1;
    public override Point3d PointAt(double t) => m_points.PointAt(m_points.SegmentCount * Domain.NormalizedParameterAt(t));
    public override double GetLength() => m_points.Length;
    public Polyline ToPolyline() => m_points.Duplicate();
    public override bool TryGetPolyline(out Polyline polyline) { polyline = m_points.Duplicate(); return true; }
    public override bool Transform(Transform xform) { m_points.Transform(xform); return true; }
    public override NurbsCurve ToNurbsCurve() => NurbsCurve.FromPoints(m_points, 1, false, Domain);
    public override bool Reverse() { m_points.Reverse(); return true; }
    protected override GeometryBase DuplicateGeometry() => new PolylineCurve(m_points) { Domain = Domain };
  }

  [Serializable]
  public class ArcCurve : Curve
  {
    public ArcCurve(Arc arc) { Arc = arc; Domain = arc.AngleDomain; }
    public ArcCurve(Circle circle) : this(new Arc(circle, 2 * System.Math.PI)) { }
    public Arc Arc { get; private set; }
    public bool IsCompleteCircle => Arc.IsCircle;
    public override Interval Domain { get; set; }
    public override int Degree => 2;
    public override bool IsClosed => IsCompleteCircle;
    public override Point3d PointAt(double t) => Arc.PointAt(Arc.AngleDomain.ParameterAt(Domain.NormalizedParameterAt(t)));
    public override double GetLength() => Arc.Length;
    public override bool TryGetArc(out Arc arc, double tolerance) { arc = Arc; return true; }
    public override bool TryGetCircle(out Circle circle, double tolerance) { circle = new Circle(Arc); return IsCompleteCircle; }
    public override bool Transform(Transform xform) { var a = Arc; a.Transform(xform); Arc = a; return true; }
    public override NurbsCurve ToNurbsCurve()
    {
      // exact rational quadratic: the arc split into spans of at most 90 degrees
      var a = Arc; int spans = (int)System.Math.Ceiling(System.Math.Abs(a.Angle) / (System.Math.PI / 2) - 1e-9); if (spans < 1) spans = 1;
      var step = a.Angle / spans; var w = System.Math.Cos(step / 2);
      var crv = new NurbsCurve(3, true, 3, 2 * spans + 1);
      for (int i = 0; i <= spans; i++)
      {
        var t0 = a.StartAngle + i * step;
        crv.Points.SetPoint(2 * i, a.PointAt(t0), 1.0);
        if (i < spans)
        {
          var tm = t0 + step / 2;
          var mid = a.Plane.PointAt(a.Radius * System.Math.Cos(tm) / w, a.Radius * System.Math.Sin(tm) / w);
          crv.Points.SetPoint(2 * i + 1, mid, w);
        }
      }
      var d = Domain;
      for (int i = 0; i < spans; i++) { crv.Knots[2 * i] = crv.Knots[2 * i + 1] = d.ParameterAt((double)i / spans); }
      crv.Knots[2 * spans] = crv.Knots[2 * spans + 1] = d.T1;
      return crv;
    }
    protected override GeometryBase DuplicateGeometry() => new ArcCurve(Arc) { Domain = Domain };
  }

  [Serializable]
  public class PolyCurve : Curve
  {
    readonly List<Curve> m_segments = new List<Curve>();
    public bool IsNested => m_segments.Any(s => s is PolyCurve);
    /// <summary>Replaces nested poly curves by their segments.</summary>
    public bool RemoveNesting()
    {
      if (!IsNested) return false;
      foreach (var p in m_segments.OfType<PolyCurve>()) p.RemoveNesting();
      var flat = m_segments.SelectMany(s => s is PolyCurve p ? p.m_segments : new List<Curve> { s }).ToList();
      m_segments.Clear(); m_segments.AddRange(flat); return true;
    }
    public PolyCurve DuplicatePolyCurve() => (PolyCurve)Duplicate();
    public override bool TryGetPolyline(out Polyline polyline)
    {
      polyline = new Polyline();
      foreach (var s in m_segments)
      {
        if (!s.TryGetPolyline(out var part)) { polyline = null; return false; }
        polyline.AddRange(polyline.Count > 0 ? part.Skip(1) : part);
      }
      return polyline.Count > 1;
    }
    public Curve[] Explode() => m_segments.Select(c => c.DuplicateCurve()).ToArray();
    public bool Append(Curve curve) { m_segments.Add(curve.DuplicateCurve()); return true; }
    /// <summary>
    /// In this stub the setter discards the value and the domain is always 0 to the segment count;
    /// in Rhino the domain can be set.
    /// </summary>
    public override Interval Domain { get => new Interval(0, m_segments.Count); set { } }
    public override Point3d PointAt(double t)
    {
      if (m_segments.Count == 0) return Point3d.Unset;
      int i = System.Math.Min(m_segments.Count - 1, System.Math.Max(0, (int)System.Math.Floor(t)));
      var s = m_segments[i]; return s.PointAt(s.Domain.ParameterAt(t - i));
    }
    public override bool Transform(Transform xform) { foreach (var s in m_segments) s.Transform(xform); return true; }
    /// <summary>
    /// This stub gives a degree-1 approximation through samples, unlike RhinoCommon, which gives
    /// the poly curve's exact NURBS form.
    /// </summary>
    public override NurbsCurve ToNurbsCurve() => NurbsCurve.FromPoints(Samples(16 * System.Math.Max(1, m_segments.Count)), 1, false);
    protected override GeometryBase DuplicateGeometry() { var p = new PolyCurve(); foreach (var s in m_segments) p.Append(s); return p; }
  }

  [Serializable]
  public struct ControlPoint
  {
    public ControlPoint(Point3d location) : this(location, 1.0) { }
    public ControlPoint(Point3d location, double weight) { Location = location; Weight = weight; }
    public ControlPoint(double x, double y, double z, double weight) : this(new Point3d(x, y, z), weight) { }
    public ControlPoint(Point4d point) : this(new Point3d(point.X / point.W, point.Y / point.W, point.Z / point.W), point.W) { }
    public Point3d Location { get; set; }
    public double Weight { get; set; }
    public double X => Location.X;
    public double Y => Location.Y;
    public double Z => Location.Z;
  }

  [Serializable]
  public class NurbsCurve : Curve
  {
    int m_order; bool m_rational; int m_dimension;
    public NurbsCurve(int dimension, bool rational, int order, int pointCount)
    {
      m_dimension = dimension; m_rational = rational; m_order = order;
      Points = new NurbsCurvePointList(this, pointCount);
      Knots = new NurbsCurveKnotList(pointCount + order - 2);
      for (int i = 0; i < Knots.Count; i++) Knots[i] = System.Math.Min(System.Math.Max(i - (order - 2), 0), pointCount - order + 1);
    }
    public NurbsCurvePointList Points { get; }
    public NurbsCurveKnotList Knots { get; }
    public int Order => m_order;
    public override int Degree => m_order - 1;
    public override int Dimension => m_dimension;
    public bool IsRational => m_rational || Points.Any(p => p.Weight != 1.0);
    public override bool IsPeriodic => Knots.Count > 2 && Knots[0] != Knots[1] && IsClosed;
    public override Interval Domain
    {
      get => new Interval(Knots[Degree - 1], Knots[Points.Count - 1]);
      set
      {
        var d = Domain; if (d.Length == 0) return;
        for (int i = 0; i < Knots.Count; i++) Knots[i] = value.ParameterAt(d.NormalizedParameterAt(Knots[i]));
      }
    }
    /// <summary>Moves the end point onto the start when they are within the tolerance (0: any distance).</summary>
    public bool MakeClosed(double tolerance)
    {
      if (IsClosed) return true;
      if (tolerance > 0 && PointAtStart.DistanceTo(PointAtEnd) > tolerance) return false;
      var last = Points[Points.Count - 1]; Points.SetPoint(Points.Count - 1, Points[0].Location, last.Weight); return true;
    }

    public static NurbsCurve Create(bool periodic, int degree, IEnumerable<Point3d> points)
    {
      var pts = points.ToList();
      if (pts.Count < 2) return null;
      if (!periodic) return FromPoints(pts, System.Math.Min(degree, pts.Count - 1), false);
      // periodic: wrap the first 'degree' points and use uniform unclamped knots
      if (pts[0].DistanceTo(pts[pts.Count - 1]) <= RhinoMath.ZeroTolerance) pts.RemoveAt(pts.Count - 1);
      degree = System.Math.Min(degree, pts.Count - 1);
      var cvs = pts.Concat(pts.Take(degree)).ToList();
      var c = new NurbsCurve(3, false, degree + 1, cvs.Count);
      for (int i = 0; i < cvs.Count; i++) c.Points.SetPoint(i, cvs[i]);
      for (int i = 0; i < c.Knots.Count; i++) c.Knots[i] = i - (degree - 1);
      return c;
    }
    internal static NurbsCurve FromPoints(IEnumerable<Point3d> points, int degree, bool closed, Interval? domain = null)
    {
      var pts = points.ToList();
      if (closed && pts.Count > 0 && pts[0] != pts[pts.Count - 1]) pts.Add(pts[0]);
      var c = new NurbsCurve(3, false, degree + 1, pts.Count);
      for (int i = 0; i < pts.Count; i++) c.Points.SetPoint(i, pts[i]);
      if (domain.HasValue) c.Domain = domain.Value;
      return c;
    }

    /// <summary>Values of the n+1 basis functions of degree p at u, for a full knot vector U (n+p+2 knots).</summary>
    internal static double[] Basis(double[] U, int p, int n, double u)
    {
      var N = new double[n + 1];
      int span = FindSpan(U, p, n, u);
      var b = new double[p + 1]; var left = new double[p + 1]; var right = new double[p + 1];
      b[0] = 1;
      for (int j = 1; j <= p; j++)
      {
        left[j] = u - U[span + 1 - j]; right[j] = U[span + j] - u; double saved = 0;
        for (int r = 0; r < j; r++)
        {
          var den = right[r + 1] + left[j - r];
          var tmp = den == 0 ? 0 : b[r] / den;
          b[r] = saved + right[r + 1] * tmp; saved = left[j - r] * tmp;
        }
        b[j] = saved;
      }
      for (int j = 0; j <= p; j++) N[span - p + j] = b[j];
      return N;
    }
    static int FindSpan(double[] U, int p, int n, double u)
    {
      if (u >= U[n + 1]) return n;
      if (u <= U[p]) return p;
      int lo = p, hi = n + 1, mid = (lo + hi) / 2;
      while (u < U[mid] || u >= U[mid + 1]) { if (u < U[mid]) hi = mid; else lo = mid; mid = (lo + hi) / 2; }
      return mid;
    }
    internal double[] FullKnots()
    {
      var U = new double[Knots.Count + 2];
      U[0] = Knots[0]; U[U.Length - 1] = Knots[Knots.Count - 1];
      for (int i = 0; i < Knots.Count; i++) U[i + 1] = Knots[i];
      return U;
    }
    public override Point3d PointAt(double t)
    {
      var N = Basis(FullKnots(), Degree, Points.Count - 1, t);
      double x = 0, y = 0, z = 0, w = 0;
      for (int i = 0; i < N.Length; i++)
      {
        if (N[i] == 0) continue;
        var cp = Points[i]; var f = N[i] * cp.Weight;
        x += f * cp.Location.X; y += f * cp.Location.Y; z += f * cp.Location.Z; w += f;
      }
      return w == 0 ? Point3d.Unset : new Point3d(x / w, y / w, z / w);
    }
    public override bool TryGetPolyline(out Polyline polyline)
    {
      polyline = null;
      if (Degree != 1) return false;
      polyline = new Polyline(Points.Select(p => p.Location));
      return true;
    }
    public override bool Transform(Transform xform) { for (int i = 0; i < Points.Count; i++) { var p = Points[i]; Points.SetPoint(i, xform * p.Location, p.Weight); } return true; }
    public override NurbsCurve ToNurbsCurve() => (NurbsCurve)Duplicate();
    public override BoundingBox GetBoundingBox(bool accurate) => accurate ? base.GetBoundingBox(true) : new BoundingBox(Points.Select(p => p.Location));
    public override bool Reverse()
    {
      var cps = Points.Reverse().ToList(); for (int i = 0; i < cps.Count; i++) Points[i] = cps[i];
      var k = Knots.Select(x => -x).Reverse().ToList(); for (int i = 0; i < k.Count; i++) Knots[i] = k[i];
      return true;
    }
    protected override GeometryBase DuplicateGeometry()
    {
      var c = new NurbsCurve(m_dimension, m_rational, m_order, Points.Count);
      for (int i = 0; i < Points.Count; i++) c.Points[i] = Points[i];
      for (int i = 0; i < Knots.Count; i++) c.Knots[i] = Knots[i];
      return c;
    }
  }

  /// <summary>A polynomial Bezier curve given by its control points.</summary>
  [Serializable]
  public class BezierCurve
  {
    readonly List<Point4d> m_cvs;
    public BezierCurve(IEnumerable<Point3d> controlPoints) { m_cvs = controlPoints.Select(p => new Point4d(p)).ToList(); }
    public bool IsRational => m_cvs.Any(p => p.W != 1.0);
    public NurbsCurve ToNurbsCurve()
    {
      var c = new NurbsCurve(3, IsRational, m_cvs.Count, m_cvs.Count);
      for (int i = 0; i < m_cvs.Count; i++) c.Points[i] = new ControlPoint(m_cvs[i]);
      return c;
    }
  }
}

namespace Rhino.Geometry.Collections
{
  [Serializable]
  public class NurbsCurvePointList : IEnumerable<ControlPoint>
  {
    readonly ControlPoint[] m_points;
    internal NurbsCurvePointList(NurbsCurve owner, int count) { m_points = Enumerable.Repeat(new ControlPoint(Point3d.Origin), count).ToArray(); }
    public int Count => m_points.Length;
    public ControlPoint this[int index] { get => m_points[index]; set => m_points[index] = value; }
    public bool SetPoint(int index, Point3d point) { m_points[index] = new ControlPoint(point, m_points[index].Weight); return true; }
    public bool SetPoint(int index, Point3d point, double weight) { m_points[index] = new ControlPoint(point, weight); return true; }
    public bool SetPoint(int index, double x, double y, double z, double weight) => SetPoint(index, new Point3d(x, y, z), weight);
    public IEnumerator<ControlPoint> GetEnumerator() => ((IEnumerable<ControlPoint>)m_points).GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }

  [Serializable]
  public class NurbsCurveKnotList : IEnumerable<double>
  {
    readonly double[] m_knots;
    internal NurbsCurveKnotList(int count) { m_knots = new double[count]; }
    public int Count => m_knots.Length;
    public double this[int index] { get => m_knots[index]; set => m_knots[index] = value; }
    public IEnumerator<double> GetEnumerator() => ((IEnumerable<double>)m_knots).GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
