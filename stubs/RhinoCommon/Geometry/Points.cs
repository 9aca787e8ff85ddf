// Stand-in for RhinoCommon's point and vector value types (Rhino.Geometry): plain maths, written from the project's calls.
using System.Globalization;

namespace Rhino
{
  public static class RhinoMath
  {
    public const double UnsetValue = -1.23432101234321e+308;
    public const int UnsetIntIndex = -2147483647;
    public const double ZeroTolerance = 2.3283064365386963e-10;
    public const double DefaultAngleTolerance = System.Math.PI / 180.0;
    public static double ToRadians(double degrees) => degrees * System.Math.PI / 180.0;
    public static bool IsValidDouble(double x) => x != UnsetValue && !double.IsNaN(x) && !double.IsInfinity(x);
    public static double Clamp(double value, double min, double max) => value < min ? min : value > max ? max : value;
    /// <summary>The factor that converts lengths in one unit system to another (metric and imperial units).</summary>
    public static double UnitScale(UnitSystem from, UnitSystem to) => MetersPer(from) / MetersPer(to);
    /// <summary>
    /// Any unit system not listed below, including none, counts as one metre, so scales to or from
    /// it come out as if it were metres. RhinoMath.UnitScale in Rhino converts its other units by
    /// their own sizes.
    /// </summary>
    static double MetersPer(UnitSystem u) => u switch
    {
      UnitSystem.Microns => 1e-6, UnitSystem.Millimeters => 1e-3, UnitSystem.Centimeters => 1e-2, UnitSystem.Meters => 1.0, UnitSystem.Kilometers => 1e3,
      UnitSystem.Inches => 0.0254, UnitSystem.Feet => 0.3048, UnitSystem.Miles => 1609.344, _ => 1.0,
    };
    internal static string Fmt(params double[] v) => string.Join(",", System.Array.ConvertAll(v, x => x.ToString(CultureInfo.InvariantCulture)));
  }
}

namespace Rhino.Geometry
{
  [Serializable]
  public struct Point3d : IEquatable<Point3d>, IComparable<Point3d>
  {
    public double X, Y, Z;
    public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public Point3d(Point3d p) : this(p.X, p.Y, p.Z) { }
    public Point3d(Point3f p) : this(p.X, p.Y, p.Z) { }
    public Point3d(Vector3d v) : this(v.X, v.Y, v.Z) { }
    public static Point3d Origin => new Point3d(0, 0, 0);
    public static Point3d Unset => new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);
    public bool IsValid => RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z);
    public double DistanceTo(Point3d other) => (this - other).Length;
    public void Transform(Transform xform) => this = xform * this;
    public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
    public static Point3d operator +(Point3d p, Point3d q) => new Point3d(p.X + q.X, p.Y + q.Y, p.Z + q.Z);
    public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
    public static Vector3d operator -(Point3d p, Point3d q) => new Vector3d(p.X - q.X, p.Y - q.Y, p.Z - q.Z);
    public static Point3d operator *(Point3d p, double t) => new Point3d(p.X * t, p.Y * t, p.Z * t);
    public static Point3d operator *(double t, Point3d p) => p * t;
    public static Point3d operator /(Point3d p, double t) => new Point3d(p.X / t, p.Y / t, p.Z / t);
    public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Point3d a, Point3d b) => !(a == b);
    public static implicit operator Point3d(Point3f p) => new Point3d(p);
    public bool Equals(Point3d other) => this == other;
    public override bool Equals(object obj) => obj is Point3d p && this == p;
    public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
    public int CompareTo(Point3d o) => X != o.X ? X.CompareTo(o.X) : Y != o.Y ? Y.CompareTo(o.Y) : Z.CompareTo(o.Z);
    public override string ToString() => RhinoMath.Fmt(X, Y, Z);
  }

  [Serializable]
  public struct Point3f : IEquatable<Point3f>
  {
    public float X, Y, Z;
    public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }
    public static explicit operator Point3f(Point3d p) => new Point3f((float)p.X, (float)p.Y, (float)p.Z);
    public static bool operator ==(Point3f a, Point3f b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Point3f a, Point3f b) => !(a == b);
    public bool Equals(Point3f other) => this == other;
    public override bool Equals(object obj) => obj is Point3f p && this == p;
    public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
    public override string ToString() => RhinoMath.Fmt(X, Y, Z);
  }

  [Serializable]
  public struct Point2d : IEquatable<Point2d>
  {
    public double X, Y;
    public Point2d(double x, double y) { X = x; Y = y; }
    public double DistanceTo(Point2d o) => System.Math.Sqrt((X - o.X) * (X - o.X) + (Y - o.Y) * (Y - o.Y));
    public static bool operator ==(Point2d a, Point2d b) => a.X == b.X && a.Y == b.Y;
    public static bool operator !=(Point2d a, Point2d b) => !(a == b);
    public bool Equals(Point2d other) => this == other;
    public override bool Equals(object obj) => obj is Point2d p && this == p;
    public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
    public override string ToString() => RhinoMath.Fmt(X, Y);
  }

  [Serializable]
  public struct Point2f : IEquatable<Point2f>
  {
    public float X, Y;
    public Point2f(float x, float y) { X = x; Y = y; }
    public Point2f(double x, double y) { X = (float)x; Y = (float)y; }
    public static bool operator ==(Point2f a, Point2f b) => a.X == b.X && a.Y == b.Y;
    public static bool operator !=(Point2f a, Point2f b) => !(a == b);
    public bool Equals(Point2f other) => this == other;
    public override bool Equals(object obj) => obj is Point2f p && this == p;
    public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
    public override string ToString() => RhinoMath.Fmt(X, Y);
  }

  [Serializable]
  public struct Point4d : IEquatable<Point4d>
  {
    public double X, Y, Z, W;
    public Point4d(double x, double y, double z, double w) { X = x; Y = y; Z = z; W = w; }
    public Point4d(Point3d p) : this(p.X, p.Y, p.Z, 1.0) { }
    public static bool operator ==(Point4d a, Point4d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W;
    public static bool operator !=(Point4d a, Point4d b) => !(a == b);
    public bool Equals(Point4d other) => this == other;
    public override bool Equals(object obj) => obj is Point4d p && this == p;
    public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919) ^ W.GetHashCode();
    public override string ToString() => RhinoMath.Fmt(X, Y, Z, W);
  }

  [Serializable]
  public struct Vector3d : IEquatable<Vector3d>
  {
    public double X, Y, Z;
    public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public Vector3d(Point3d p) : this(p.X, p.Y, p.Z) { }
    public Vector3d(Vector3f v) : this(v.X, v.Y, v.Z) { }
    public static Vector3d XAxis => new Vector3d(1, 0, 0);
    public static Vector3d YAxis => new Vector3d(0, 1, 0);
    public static Vector3d ZAxis => new Vector3d(0, 0, 1);
    public static Vector3d Unset => new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);
    public bool IsValid => RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z);
    public double this[int i] { get => i == 0 ? X : i == 1 ? Y : Z; set { if (i == 0) X = value; else if (i == 1) Y = value; else Z = value; } }
    public double Length => System.Math.Sqrt(SquareLength);
    public double SquareLength => X * X + Y * Y + Z * Z;
    public bool IsZero => X == 0 && Y == 0 && Z == 0;
    public bool IsTiny(double tolerance = RhinoMath.ZeroTolerance) => System.Math.Abs(X) <= tolerance && System.Math.Abs(Y) <= tolerance && System.Math.Abs(Z) <= tolerance;
    public bool Unitize() { var l = Length; if (l <= 0 || !IsValid) return false; X /= l; Y /= l; Z /= l; return true; }
    public bool PerpendicularTo(Vector3d v)
    {
      // a vector perpendicular to v: cross with the axis v is least aligned with
      var a = System.Math.Abs(v.X) <= System.Math.Abs(v.Y) && System.Math.Abs(v.X) <= System.Math.Abs(v.Z) ? XAxis : System.Math.Abs(v.Y) <= System.Math.Abs(v.Z) ? YAxis : ZAxis;
      this = CrossProduct(v, a);
      return !IsZero;
    }
    public static double Multiply(Vector3d a, Vector3d b) => a * b;
    public static Vector3d CrossProduct(Vector3d a, Vector3d b) => new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    public static double VectorAngle(Vector3d a, Vector3d b)
    {
      if (!a.Unitize() || !b.Unitize()) return RhinoMath.UnsetValue;
      var d = RhinoMath.Clamp(a * b, -1.0, 1.0);
      return System.Math.Acos(d);
    }
    public int IsParallelTo(Vector3d other, double angleTolerance = RhinoMath.DefaultAngleTolerance)
    {
      var a = VectorAngle(this, other);
      if (a == RhinoMath.UnsetValue) return 0;
      return a <= angleTolerance ? 1 : System.Math.PI - a <= angleTolerance ? -1 : 0;
    }
    public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
    public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
    public static Vector3d operator *(double t, Vector3d a) => a * t;
    public static Vector3d operator /(Vector3d a, double t) => new Vector3d(a.X / t, a.Y / t, a.Z / t);
    public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
    public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
    public static implicit operator Vector3d(Vector3f v) => new Vector3d(v);
    public bool Equals(Vector3d other) => this == other;
    public override bool Equals(object obj) => obj is Vector3d v && this == v;
    public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
    public override string ToString() => RhinoMath.Fmt(X, Y, Z);
  }

  [Serializable]
  public struct Vector3f : IEquatable<Vector3f>
  {
    public float X, Y, Z;
    public Vector3f(float x, float y, float z) { X = x; Y = y; Z = z; }
    public static Vector3f Zero => new Vector3f(0, 0, 0);
    public double Length => System.Math.Sqrt(X * X + Y * Y + Z * Z);
    public bool EpsilonEquals(Vector3f o, float epsilon) => Math.Abs(X - o.X) <= epsilon && Math.Abs(Y - o.Y) <= epsilon && Math.Abs(Z - o.Z) <= epsilon;
    public static explicit operator Vector3f(Vector3d v) => new Vector3f((float)v.X, (float)v.Y, (float)v.Z);
    public static bool operator ==(Vector3f a, Vector3f b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Vector3f a, Vector3f b) => !(a == b);
    public bool Equals(Vector3f other) => this == other;
    public override bool Equals(object obj) => obj is Vector3f v && this == v;
    public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
    public override string ToString() => RhinoMath.Fmt(X, Y, Z);
  }

  [Serializable]
  public struct Vector2d : IEquatable<Vector2d>
  {
    public double X, Y;
    public Vector2d(double x, double y) { X = x; Y = y; }
    public double Length => System.Math.Sqrt(X * X + Y * Y);
    public static bool operator ==(Vector2d a, Vector2d b) => a.X == b.X && a.Y == b.Y;
    public static bool operator !=(Vector2d a, Vector2d b) => !(a == b);
    public bool Equals(Vector2d other) => this == other;
    public override bool Equals(object obj) => obj is Vector2d v && this == v;
    public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
    public override string ToString() => RhinoMath.Fmt(X, Y);
  }

  [Serializable]
  public struct Vector2f : IEquatable<Vector2f>
  {
    public float X, Y;
    public Vector2f(float x, float y) { X = x; Y = y; }
    public static bool operator ==(Vector2f a, Vector2f b) => a.X == b.X && a.Y == b.Y;
    public static bool operator !=(Vector2f a, Vector2f b) => !(a == b);
    public bool Equals(Vector2f other) => this == other;
    public override bool Equals(object obj) => obj is Vector2f v && this == v;
    public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
    public override string ToString() => RhinoMath.Fmt(X, Y);
  }
}
