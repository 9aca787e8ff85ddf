// Stand-in for netDxf: the vector and matrix types and MathHelper.ArbitraryAxis (the DXF object coordinate system).
namespace netDxf
{
  public struct Vector2
  {
    public Vector2( double x, double y )
    {
      X = x;
      Y = y;
    }

    public double X { get; set; }
    public double Y { get; set; }

    public override string ToString() => $"{X}, {Y}";
  }

  public struct Vector3 : IEquatable<Vector3>
  {
    public Vector3( double x, double y, double z )
    {
      X = x;
      Y = y;
      Z = z;
    }

    public double X { get; set; }
    public double Y { get; set; }
    public double Z { get; set; }

    public static Vector3 CrossProduct( Vector3 u, Vector3 v ) =>
      new Vector3( u.Y * v.Z - u.Z * v.Y, u.Z * v.X - u.X * v.Z, u.X * v.Y - u.Y * v.X );

    public static Vector3 Normalize( Vector3 u )
    {
      double length = Math.Sqrt( u.X * u.X + u.Y * u.Y + u.Z * u.Z );
      if ( length == 0 )
        throw new ArgumentException( "A zero vector cannot be normalized." );
      return new Vector3( u.X / length, u.Y / length, u.Z / length );
    }

    public static bool operator ==( Vector3 u, Vector3 v ) => u.Equals( v );
    public static bool operator !=( Vector3 u, Vector3 v ) => !u.Equals( v );
    public bool Equals( Vector3 other ) => X == other.X && Y == other.Y && Z == other.Z;
    public override bool Equals( object obj ) => obj is Vector3 v && Equals( v );
    public override int GetHashCode() => X.GetHashCode() ^ ( Y.GetHashCode() * 397 ) ^ ( Z.GetHashCode() * 7919 );
    public override string ToString() => $"{X}, {Y}, {Z}";
  }

  /// <summary>
  /// A 3x3 matrix (row by row).
  /// </summary>
  public struct Matrix3
  {
    readonly double m11, m12, m13, m21, m22, m23, m31, m32, m33;

    public Matrix3( double m11, double m12, double m13, double m21, double m22, double m23, double m31, double m32, double m33 )
    {
      this.m11 = m11; this.m12 = m12; this.m13 = m13;
      this.m21 = m21; this.m22 = m22; this.m23 = m23;
      this.m31 = m31; this.m32 = m32; this.m33 = m33;
    }

    public static Vector3 operator *( Matrix3 m, Vector3 u ) => new Vector3(
      m.m11 * u.X + m.m12 * u.Y + m.m13 * u.Z,
      m.m21 * u.X + m.m22 * u.Y + m.m23 * u.Z,
      m.m31 * u.X + m.m32 * u.Y + m.m33 * u.Z );
  }

  public static class MathHelper
  {
    /// <summary>
    /// The DXF arbitrary axis algorithm: the object coordinate system of an entity whose extrusion direction
    /// (normal) is <paramref name="zAxis"/>, as the matrix whose columns are its X, Y and Z axes (OCS to WCS).
    /// </summary>
    public static Matrix3 ArbitraryAxis( Vector3 zAxis )
    {
      Vector3 n = Vector3.Normalize( zAxis );
      Vector3 ax = Math.Abs( n.X ) < 1.0 / 64 && Math.Abs( n.Y ) < 1.0 / 64
        ? Vector3.CrossProduct( new Vector3( 0, 1, 0 ), n )
        : Vector3.CrossProduct( new Vector3( 0, 0, 1 ), n );
      ax = Vector3.Normalize( ax );
      Vector3 ay = Vector3.Normalize( Vector3.CrossProduct( n, ax ) );
      return new Matrix3( ax.X, ay.X, n.X, ax.Y, ay.Y, n.Y, ax.Z, ay.Z, n.Z );
    }
  }
}
