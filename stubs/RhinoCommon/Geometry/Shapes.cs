// Stand-in for RhinoCommon's shape value types (Rhino.Geometry): intervals, planes, lines, circles, arcs, boxes,
// bounding boxes, polylines, spheres, cylinders and friends, with plain maths, written from the project's calls.
namespace Rhino.Geometry
{
  [Serializable]
  public struct Interval : IEquatable<Interval>
  {
    public double T0, T1;
    public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
    public double Min => System.Math.Min(T0, T1);
    public double Max => System.Math.Max(T0, T1);
    public double Mid => 0.5 * (T0 + T1);
    public double Length => T1 - T0;
    public bool IsValid => RhinoMath.IsValidDouble(T0) && RhinoMath.IsValidDouble(T1);
    public bool IsIncreasing => T0 < T1;
    public bool IsDecreasing => T0 > T1;
    public double ParameterAt(double normalized) => T0 + normalized * (T1 - T0);
    public double NormalizedParameterAt(double value) => T1 == T0 ? 0 : (value - T0) / (T1 - T0);
    public static bool operator ==(Interval a, Interval b) => a.T0 == b.T0 && a.T1 == b.T1;
    public static bool operator !=(Interval a, Interval b) => !(a == b);
    public bool Equals(Interval other) => this == other;
    public override bool Equals(object obj) => obj is Interval i && this == i;
    public override int GetHashCode() => T0.GetHashCode() ^ (T1.GetHashCode() * 397);
    public override string ToString() => RhinoMath.Fmt(T0, T1);
  }

  [Serializable]
  public struct Plane : IEquatable<Plane>
  {
    Point3d m_origin; Vector3d m_x, m_y, m_z;
    public Plane(Point3d origin, Vector3d normal)
    {
      var z = normal; z.Unitize();
      var x = new Vector3d(); x.PerpendicularTo(z); x.Unitize();
      var y = Vector3d.CrossProduct(z, x); y.Unitize();
      m_origin = origin; m_x = x; m_y = y; m_z = z;
    }
    public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
    {
      var x = xDirection; x.Unitize();
      var y = yDirection - (yDirection * x) * x; y.Unitize();
      var z = Vector3d.CrossProduct(x, y); z.Unitize();
      m_origin = origin; m_x = x; m_y = y; m_z = z;
    }
    public static Plane WorldXY => new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
    public static Plane Unset { get { var p = new Plane(); p.m_origin = Point3d.Unset; p.m_x = p.m_y = p.m_z = Vector3d.Unset; return p; } }
    public Point3d Origin { get => m_origin; set => m_origin = value; }
    public double OriginX { get => m_origin.X; set => m_origin.X = value; }
    public double OriginY { get => m_origin.Y; set => m_origin.Y = value; }
    public double OriginZ { get => m_origin.Z; set => m_origin.Z = value; }
    public Vector3d XAxis { get => m_x; set => m_x = value; }
    public Vector3d YAxis { get => m_y; set => m_y = value; }
    public Vector3d ZAxis { get => m_z; set => m_z = value; }
    public Vector3d Normal => m_z;
    public bool IsValid => m_origin.IsValid && m_x.IsValid && m_y.IsValid && m_z.IsValid && !m_z.IsZero;
    public Point3d PointAt(double u, double v) => m_origin + u * m_x + v * m_y;
    public Point3d PointAt(double u, double v, double w) => m_origin + u * m_x + v * m_y + w * m_z;
    public bool ClosestParameter(Point3d p, out double s, out double t) { var d = p - m_origin; s = d * m_x; t = d * m_y; return true; }
    public double DistanceTo(Point3d p) => (p - m_origin) * m_z;
    public bool RemapToPlaneSpace(Point3d p, out Point3d mapped) { var d = p - m_origin; mapped = new Point3d(d * m_x, d * m_y, d * m_z); return true; }
    public bool Transform(Transform xform)
    {
      var o = xform * m_origin;
      var x = xform * (m_origin + m_x) - o; var y = xform * (m_origin + m_y) - o;
      this = new Plane(o, x, y);
      return IsValid;
    }
    public void Flip() { (m_x, m_y) = (m_y, m_x); m_z = -m_z; }
    public bool Rotate(double sinAngle, double cosAngle, Vector3d axis) => Transform(Geometry.Transform.Rotation(Math.Atan2(sinAngle, cosAngle), axis, m_origin));
    public static PlaneFitResult FitPlaneToPoints(IEnumerable<Point3d> points, out Plane plane, out double maximumDeviation)
    {
      var pts = points.ToList(); var r = FitPlaneToPoints(pts, out plane); var pl = plane;
      maximumDeviation = r == PlaneFitResult.Failure ? 0 : pts.Max(p => Math.Abs(pl.DistanceTo(p)));
      return r;
    }
    public static PlaneFitResult FitPlaneToPoints(IEnumerable<Point3d> points, out Plane plane)
    {
      // least squares through the centroid: the normal is the eigenvector of the smallest eigenvalue of the covariance
      var pts = points.ToList();
      plane = Unset;
      if (pts.Count < 3) return PlaneFitResult.Failure;
      var c = new Point3d(pts.Average(p => p.X), pts.Average(p => p.Y), pts.Average(p => p.Z));
      var m = new double[3, 3];
      foreach (var p in pts) { var d = p - c; for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) m[i, j] += d[i] * d[j]; }
      var n = SmallestEigenvector(m);
      var fit = plane = new Plane(c, n);
      // This stub returns Inconclusive whenever any point lies 1e-9 or more off the fitted plane,
      // so non-planar input never gives Success here; RhinoCommon reports Success for a
      // least-squares fit of such points.
      return pts.All(p => System.Math.Abs(fit.DistanceTo(p)) < 1e-9) ? PlaneFitResult.Success : PlaneFitResult.Inconclusive;
    }
    static Vector3d SmallestEigenvector(double[,] a)
    {
      // Jacobi rotations on the symmetric 3x3 matrix
      var v = new double[3, 3] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
      for (int sweep = 0; sweep < 50; sweep++)
      {
        for (int p = 0; p < 2; p++)
          for (int q = p + 1; q < 3; q++)
          {
            if (System.Math.Abs(a[p, q]) < 1e-15) continue;
            double theta = 0.5 * System.Math.Atan2(2 * a[p, q], a[q, q] - a[p, p]);
            double c = System.Math.Cos(theta), s = System.Math.Sin(theta);
            for (int k = 0; k < 3; k++) { double akp = a[k, p], akq = a[k, q]; a[k, p] = c * akp - s * akq; a[k, q] = s * akp + c * akq; }
            for (int k = 0; k < 3; k++) { double apk = a[p, k], aqk = a[q, k]; a[p, k] = c * apk - s * aqk; a[q, k] = s * apk + c * aqk; }
            for (int k = 0; k < 3; k++) { double vkp = v[k, p], vkq = v[k, q]; v[k, p] = c * vkp - s * vkq; v[k, q] = s * vkp + c * vkq; }
          }
      }
      int min = 0; for (int i = 1; i < 3; i++) if (a[i, i] < a[min, min]) min = i;
      return new Vector3d(v[0, min], v[1, min], v[2, min]);
    }
    public static bool operator ==(Plane a, Plane b) => a.m_origin == b.m_origin && a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z;
    public static bool operator !=(Plane a, Plane b) => !(a == b);
    public bool Equals(Plane other) => this == other;
    public override bool Equals(object obj) => obj is Plane p && this == p;
    public override int GetHashCode() => m_origin.GetHashCode() ^ m_x.GetHashCode() ^ m_z.GetHashCode();
    public override string ToString() => $"Origin={m_origin} XAxis={m_x}, YAxis={m_y}, ZAxis={m_z}";
  }

  public enum PlaneFitResult { Failure = -1, Success = 0, Inconclusive = 1 }

  [Serializable]
  public struct Line : IEquatable<Line>
  {
    public Point3d From, To;
    public Line(Point3d from, Point3d to) { From = from; To = to; }
    public double Length => From.DistanceTo(To);
    public Vector3d Direction => To - From;
    public bool IsValid => From.IsValid && To.IsValid && From != To;
    public BoundingBox BoundingBox => new BoundingBox(new[] { From, To });
    public Point3d PointAt(double t) => From + t * (To - From);
    public double ClosestParameter(Point3d p) { var d = Direction; var l = d.SquareLength; return l == 0 ? 0 : ((p - From) * d) / l; }
    public Point3d ClosestPoint(Point3d p, bool limitToFiniteSegment)
    {
      var t = ClosestParameter(p);
      if (limitToFiniteSegment) t = RhinoMath.Clamp(t, 0, 1);
      return PointAt(t);
    }
    public double DistanceTo(Point3d p, bool limitToFiniteSegment) => ClosestPoint(p, limitToFiniteSegment).DistanceTo(p);
    public bool Transform(Transform xform) { From = xform * From; To = xform * To; return true; }
    public void Flip() { (From, To) = (To, From); }
    public Polyline ToPolyline() => new Polyline(new[] { From, To });
    public static bool operator ==(Line a, Line b) => a.From == b.From && a.To == b.To;
    public static bool operator !=(Line a, Line b) => !(a == b);
    public bool Equals(Line other) => this == other;
    public override bool Equals(object obj) => obj is Line l && this == l;
    public override int GetHashCode() => From.GetHashCode() ^ (To.GetHashCode() * 397);
    public override string ToString() => From + "," + To;
  }

  [Serializable]
  public struct Ray3d : IEquatable<Ray3d>
  {
    public Ray3d(Point3d position, Vector3d direction) { Position = position; Direction = direction; }
    public Point3d Position { get; set; }
    public Vector3d Direction { get; set; }
    public bool Equals(Ray3d other) => Position == other.Position && Direction == other.Direction;
    public override bool Equals(object obj) => obj is Ray3d r && Equals(r);
    public override int GetHashCode() => Position.GetHashCode() ^ Direction.GetHashCode();
  }

  [Serializable]
  public struct Circle : IEquatable<Circle>
  {
    public Circle(Plane plane, double radius) { Plane = plane; Radius = radius; }
    public Circle(Point3d center, double radius) : this(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), radius) { }
    public Circle(Arc arc) : this(arc.Plane, arc.Radius) { }
    public Plane Plane { get; set; }
    public double Radius { get; set; }
    public Point3d Center { get => Plane.Origin; set { var p = Plane; p.Origin = value; Plane = p; } }
    public Vector3d Normal => Plane.ZAxis;
    public bool IsValid => Plane.IsValid && Radius > 0 && RhinoMath.IsValidDouble(Radius);
    public BoundingBox BoundingBox
    {
      get
      {
        var n = Plane.ZAxis; var r = Radius;
        var e = new Vector3d(r * System.Math.Sqrt(1 - n.X * n.X), r * System.Math.Sqrt(1 - n.Y * n.Y), r * System.Math.Sqrt(1 - n.Z * n.Z));
        return new BoundingBox(Center - e, Center + e);
      }
    }
    public Point3d PointAt(double t) => Plane.PointAt(Radius * System.Math.Cos(t), Radius * System.Math.Sin(t));
    public bool Transform(Transform xform) { var p = Plane; p.Transform(xform); var s = (xform * Plane.XAxis).Length; Plane = p; Radius *= s; return true; }
    public NurbsCurve ToNurbsCurve() => new ArcCurve(this).ToNurbsCurve();
    public bool Equals(Circle other) => Plane == other.Plane && Radius == other.Radius;
    public override bool Equals(object obj) => obj is Circle c && Equals(c);
    public override int GetHashCode() => Plane.GetHashCode() ^ Radius.GetHashCode();
  }

  [Serializable]
  public struct Arc : IEquatable<Arc>
  {
    public Arc(Plane plane, double radius, double angleRadians) : this(new Circle(plane, radius), new Interval(0, angleRadians)) { }
    public Arc(Circle circle, double angleRadians) : this(circle, new Interval(0, angleRadians)) { }
    public Arc(Circle circle, Interval angleIntervalRadians) { Plane = circle.Plane; Radius = circle.Radius; AngleDomain = angleIntervalRadians; }
    public Arc(Point3d startPoint, Point3d pointOnInterior, Point3d endPoint)
    {
      // circumcircle of the three points; the angle runs from start through the interior point to the end
      var a = pointOnInterior - startPoint; var b = endPoint - startPoint;
      var n = Vector3d.CrossProduct(a, b);
      var center = startPoint + (Vector3d.CrossProduct(b, n) * a.SquareLength + Vector3d.CrossProduct(n, a) * b.SquareLength) / (2 * n.SquareLength);
      var plane = new Plane(center, startPoint - center, pointOnInterior - center);
      plane.ClosestParameter(pointOnInterior, out var iu, out var iv);
      plane.ClosestParameter(endPoint, out var u, out var v);
      double interior = System.Math.Atan2(iv, iu), end = System.Math.Atan2(v, u);
      if (end <= 0) end += 2 * System.Math.PI;
      if (end < interior) { plane = new Plane(center, plane.XAxis, -plane.YAxis); end = 2 * System.Math.PI - end; }
      Plane = plane; Radius = center.DistanceTo(startPoint);
      AngleDomain = new Interval(0, end);
    }
    public Plane Plane { get; set; }
    public double Radius { get; set; }
    public Interval AngleDomain { get; set; }
    public double StartAngle => AngleDomain.T0;
    public double EndAngle => AngleDomain.T1;
    public double Angle => AngleDomain.Length;
    public double Length => System.Math.Abs(Angle * Radius);
    public bool IsValid => Plane.IsValid && Radius > 0 && Angle != 0;
    public bool IsCircle => System.Math.Abs(System.Math.Abs(Angle) - 2 * System.Math.PI) < 1e-12;
    public Point3d PointAt(double t) => new Circle(Plane, Radius).PointAt(t);
    /// <summary>
    /// This stub builds the box from 65 points sampled along the angle domain, so it can fall short
    /// of the exact box RhinoCommon computes when an extreme of the arc lies between two samples.
    /// </summary>
    public BoundingBox BoundingBox() { var a = this; return new BoundingBox(Enumerable.Range(0, 65).Select(i => a.PointAt(a.AngleDomain.ParameterAt(i / 64.0)))); }
    public bool Transform(Transform xform) { var c = new Circle(Plane, Radius); c.Transform(xform); Plane = c.Plane; Radius = c.Radius; return true; }
    public NurbsCurve ToNurbsCurve() => new ArcCurve(this).ToNurbsCurve();
    public bool Equals(Arc other) => Plane == other.Plane && Radius == other.Radius && AngleDomain == other.AngleDomain;
    public override bool Equals(object obj) => obj is Arc a && Equals(a);
    public override int GetHashCode() => Plane.GetHashCode() ^ Radius.GetHashCode() ^ AngleDomain.GetHashCode();
  }

  [Serializable]
  public struct Ellipse : IEquatable<Ellipse>
  {
    public Ellipse(Plane plane, double radius1, double radius2) { Plane = plane; Radius1 = radius1; Radius2 = radius2; }
    public Plane Plane { get; set; }
    public double Radius1 { get; set; }
    public double Radius2 { get; set; }
    public Point3d PointAt(double t) => Plane.PointAt(Radius1 * System.Math.Cos(t), Radius2 * System.Math.Sin(t));
    /// <summary>
    /// This stub builds the curve from 65 sampled points through NurbsCurve.FromPoints, while
    /// RhinoCommon returns the exact rational curve of the ellipse.
    /// </summary>
    public NurbsCurve ToNurbsCurve()
    {
      var e = this;
      return NurbsCurve.FromPoints(Enumerable.Range(0, 65).Select(i => e.PointAt(2 * System.Math.PI * i / 64)), 3, true);
    }
    public bool Equals(Ellipse other) => Plane == other.Plane && Radius1 == other.Radius1 && Radius2 == other.Radius2;
    public override bool Equals(object obj) => obj is Ellipse e && Equals(e);
    public override int GetHashCode() => Plane.GetHashCode() ^ Radius1.GetHashCode() ^ Radius2.GetHashCode();
  }

  [Serializable]
  public struct BoundingBox : IEquatable<BoundingBox>
  {
    public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }
    public BoundingBox(IEnumerable<Point3d> points) : this(Point3d.Unset, Point3d.Unset) { foreach (var p in points) Union(p); }
    public BoundingBox(IEnumerable<Point3d> points, Transform xform) : this(points.Select(p => xform * p)) { }
    public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));
    public static BoundingBox Unset => new BoundingBox(Point3d.Unset, Point3d.Unset);
    public Point3d Min { get; set; }
    public Point3d Max { get; set; }
    public bool IsValid => Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
    public Point3d Center => 0.5 * (Min + Max);
    public Vector3d Diagonal => Max - Min;
    public Point3d Corner(bool minX, bool minY, bool minZ) => new Point3d(minX ? Min.X : Max.X, minY ? Min.Y : Max.Y, minZ ? Min.Z : Max.Z);
    public Point3d[] GetCorners()
    {
      if (!IsValid) return null;
      return new[] { Corner(true, true, true), Corner(false, true, true), Corner(false, false, true), Corner(true, false, true),
                     Corner(true, true, false), Corner(false, true, false), Corner(false, false, false), Corner(true, false, false) };
    }
    public void Union(Point3d p)
    {
      if (!p.IsValid) return;
      if (!IsValid) { Min = p; Max = p; return; }
      Min = new Point3d(System.Math.Min(Min.X, p.X), System.Math.Min(Min.Y, p.Y), System.Math.Min(Min.Z, p.Z));
      Max = new Point3d(System.Math.Max(Max.X, p.X), System.Math.Max(Max.Y, p.Y), System.Math.Max(Max.Z, p.Z));
    }
    public void Union(BoundingBox other) { if (!other.IsValid) return; Union(other.Min); Union(other.Max); }
    public static BoundingBox Union(BoundingBox a, BoundingBox b) { var r = a; r.Union(b); return r; }
    public bool Transform(Transform xform) { if (!IsValid) return false; this = new BoundingBox(GetCorners(), xform); return true; }
    public bool Equals(BoundingBox other) => Min == other.Min && Max == other.Max;
    public override bool Equals(object obj) => obj is BoundingBox b && Equals(b);
    public override int GetHashCode() => Min.GetHashCode() ^ (Max.GetHashCode() * 397);
    public override string ToString() => Min + " - " + Max;
  }

  [Serializable]
  public struct Box : IEquatable<Box>
  {
    public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize) { Plane = basePlane; X = xSize; Y = ySize; Z = zSize; }
    public Box(BoundingBox bbox) : this(Plane.WorldXY, new Interval(bbox.Min.X, bbox.Max.X), new Interval(bbox.Min.Y, bbox.Max.Y), new Interval(bbox.Min.Z, bbox.Max.Z)) { }
    public Box(Plane basePlane, BoundingBox bbox) : this(basePlane, new Interval(bbox.Min.X, bbox.Max.X), new Interval(bbox.Min.Y, bbox.Max.Y), new Interval(bbox.Min.Z, bbox.Max.Z)) { }
    public Plane Plane { get; set; }
    public Interval X { get; set; }
    public Interval Y { get; set; }
    public Interval Z { get; set; }
    public bool IsValid => Plane.IsValid && X.IsValid && Y.IsValid && Z.IsValid && X.IsIncreasing && Y.IsIncreasing && Z.IsIncreasing;
    public Point3d[] GetCorners()
    {
      var b = this;
      Point3d c(double x, double y, double z) => b.Plane.PointAt(x, y, z);
      return new[] { c(X.T0, Y.T0, Z.T0), c(X.T1, Y.T0, Z.T0), c(X.T1, Y.T1, Z.T0), c(X.T0, Y.T1, Z.T0),
                     c(X.T0, Y.T0, Z.T1), c(X.T1, Y.T0, Z.T1), c(X.T1, Y.T1, Z.T1), c(X.T0, Y.T1, Z.T1) };
    }
    public BoundingBox BoundingBox => new BoundingBox(GetCorners());
    public bool Transform(Transform xform)
    {
      // stays a box for similarity transforms: move the plane, scale the intervals by the axis lengths
      var p = Plane; var o = xform * p.Origin;
      var sx = (xform * p.XAxis).Length; var sy = (xform * p.YAxis).Length; var sz = (xform * p.ZAxis).Length;
      p.Transform(xform);
      X = new Interval(X.T0 * sx, X.T1 * sx); Y = new Interval(Y.T0 * sy, Y.T1 * sy); Z = new Interval(Z.T0 * sz, Z.T1 * sz);
      Plane = p;
      return true;
    }
    public Brep ToBrep() => Brep.CreateFromBox(this);
    public bool Equals(Box other) => Plane == other.Plane && X == other.X && Y == other.Y && Z == other.Z;
    public override bool Equals(object obj) => obj is Box b && Equals(b);
    public override int GetHashCode() => Plane.GetHashCode() ^ X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
  }

  [Serializable]
  public struct Rectangle3d : IEquatable<Rectangle3d>
  {
    public Rectangle3d(Plane plane, Interval width, Interval height) { Plane = plane; X = width; Y = height; }
    public Plane Plane { get; set; }
    public Interval X { get; set; }
    public Interval Y { get; set; }
    public double Width => System.Math.Abs(X.Length);
    public double Height => System.Math.Abs(Y.Length);
    public bool IsValid => Plane.IsValid && X.IsValid && Y.IsValid;
    public BoundingBox BoundingBox => new BoundingBox(Enumerable.Range(0, 4).Select(Corner));
    public Point3d Corner(int index) => index == 0 ? Plane.PointAt(X.T0, Y.T0) : index == 1 ? Plane.PointAt(X.T1, Y.T0) : index == 2 ? Plane.PointAt(X.T1, Y.T1) : Plane.PointAt(X.T0, Y.T1);
    public Polyline ToPolyline() => new Polyline(new[] { Corner(0), Corner(1), Corner(2), Corner(3), Corner(0) });
    public NurbsCurve ToNurbsCurve() => ToPolyline().ToNurbsCurve();
    public bool Equals(Rectangle3d other) => Plane == other.Plane && X == other.X && Y == other.Y;
    public override bool Equals(object obj) => obj is Rectangle3d r && Equals(r);
    public override int GetHashCode() => Plane.GetHashCode() ^ X.GetHashCode() ^ Y.GetHashCode();
  }

  [Serializable]
  public struct Sphere : IEquatable<Sphere>
  {
    public Sphere(Point3d center, double radius) : this(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), radius) { }
    public Sphere(Plane equatorialPlane, double radius) { EquatorialPlane = equatorialPlane; Radius = radius; }
    public Plane EquatorialPlane { get; set; }
    public double Radius { get; set; }
    public Point3d Center => EquatorialPlane.Origin;
    public Brep ToBrep() => Brep.FromShape(this);
    public NurbsSurface ToNurbsSurface() => NurbsSurface.FromShape(this);
    public bool Equals(Sphere other) => EquatorialPlane == other.EquatorialPlane && Radius == other.Radius;
    public override bool Equals(object obj) => obj is Sphere s && Equals(s);
    public override int GetHashCode() => EquatorialPlane.GetHashCode() ^ Radius.GetHashCode();
  }

  [Serializable]
  public struct Cylinder : IEquatable<Cylinder>
  {
    public Cylinder(Circle baseCircle, double height) { BasePlane = baseCircle.Plane; Radius = baseCircle.Radius; Height1 = 0; Height2 = height; }
    public Plane BasePlane { get; set; }
    public double Radius { get; set; }
    public double Height1 { get; set; }
    public double Height2 { get; set; }
    public double TotalHeight => Height2 - Height1;
    public Circle CircleAt(double linearParameter) { var plane = BasePlane; plane.Origin += linearParameter * plane.ZAxis; return new Circle(plane, Radius); }
    /// <summary>
    /// This stub ignores both cap flags and passes the whole shape to Brep.FromShape, while
    /// RhinoCommon caps only the ends that are asked for.
    /// </summary>
    public Brep ToBrep(bool capBottom, bool capTop) => Brep.FromShape(this);
    public bool Equals(Cylinder other) => BasePlane == other.BasePlane && Radius == other.Radius && Height1 == other.Height1 && Height2 == other.Height2;
    public override bool Equals(object obj) => obj is Cylinder c && Equals(c);
    public override int GetHashCode() => BasePlane.GetHashCode() ^ Radius.GetHashCode() ^ Height2.GetHashCode();
  }

  [Serializable]
  public struct Cone : IEquatable<Cone>
  {
    public Cone(Plane plane, double height, double radius) { Plane = plane; Height = height; Radius = radius; }
    public Plane Plane { get; set; }
    public double Height { get; set; }
    public double Radius { get; set; }
    /// <summary>
    /// This stub ignores the cap flag, unlike RhinoCommon, where it decides whether the base is
    /// capped.
    /// </summary>
    public Brep ToBrep(bool capBottom) => Brep.FromShape(this);
    public bool Equals(Cone other) => Plane == other.Plane && Height == other.Height && Radius == other.Radius;
    public override bool Equals(object obj) => obj is Cone c && Equals(c);
    public override int GetHashCode() => Plane.GetHashCode() ^ Height.GetHashCode() ^ Radius.GetHashCode();
  }

  [Serializable]
  public struct Torus : IEquatable<Torus>
  {
    public Torus(Plane basePlane, double majorRadius, double minorRadius) { Plane = basePlane; MajorRadius = majorRadius; MinorRadius = minorRadius; }
    public Plane Plane { get; set; }
    public double MajorRadius { get; set; }
    public double MinorRadius { get; set; }
    public NurbsSurface ToNurbsSurface() => NurbsSurface.FromShape(this);
    public bool Equals(Torus other) => Plane == other.Plane && MajorRadius == other.MajorRadius && MinorRadius == other.MinorRadius;
    public override bool Equals(object obj) => obj is Torus t && Equals(t);
    public override int GetHashCode() => Plane.GetHashCode() ^ MajorRadius.GetHashCode() ^ MinorRadius.GetHashCode();
  }

  /// <summary>
  /// This stub defines only InvalidType, while RhinoCommon has a member for each kind of component,
  /// such as mesh vertices, mesh faces and brep edges.
  /// </summary>
  public enum ComponentIndexType { InvalidType = 0 }

  [Serializable]
  public struct ComponentIndex : IEquatable<ComponentIndex>
  {
    public ComponentIndex(ComponentIndexType type, int index) { ComponentIndexType = type; Index = index; }
    public static ComponentIndex Unset => new ComponentIndex(ComponentIndexType.InvalidType, -1);
    public ComponentIndexType ComponentIndexType { get; }
    public int Index { get; }
    public bool Equals(ComponentIndex other) => ComponentIndexType == other.ComponentIndexType && Index == other.Index;
    public override bool Equals(object obj) => obj is ComponentIndex c && Equals(c);
    public override int GetHashCode() => (int)ComponentIndexType ^ Index;
  }
}
