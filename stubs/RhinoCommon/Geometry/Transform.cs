// Stand-in for RhinoCommon's Transform and Matrix (Rhino.Geometry): a 4x4 row-major matrix with the usual maths.
namespace Rhino.Geometry
{
  [Serializable]
  public struct Transform : IEquatable<Transform>
  {
    public double M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23, M30, M31, M32, M33;

    public Transform(double diagonal) : this() { M00 = M11 = M22 = diagonal; M33 = 1.0; }

    public static Transform Identity => new Transform(1.0);
    public static Transform ZeroTransformation => new Transform();

    public double this[int row, int column]
    {
      get
      {
        // Only the combined index row * 4 + column is checked, so a pair such as (0, 5) reads M11
        // in this stub, whereas Rhino's indexer throws for any row or column outside 0 to 3.
        switch (row * 4 + column)
        {
          case 0: return M00; case 1: return M01; case 2: return M02; case 3: return M03;
          case 4: return M10; case 5: return M11; case 6: return M12; case 7: return M13;
          case 8: return M20; case 9: return M21; case 10: return M22; case 11: return M23;
          case 12: return M30; case 13: return M31; case 14: return M32; case 15: return M33;
          default: throw new IndexOutOfRangeException();
        }
      }
      set
      {
        // The setter uses the same combined index, so in this stub (0, 5) writes M11 instead of
        // throwing as Rhino does.
        switch (row * 4 + column)
        {
          case 0: M00 = value; break; case 1: M01 = value; break; case 2: M02 = value; break; case 3: M03 = value; break;
          case 4: M10 = value; break; case 5: M11 = value; break; case 6: M12 = value; break; case 7: M13 = value; break;
          case 8: M20 = value; break; case 9: M21 = value; break; case 10: M22 = value; break; case 11: M23 = value; break;
          case 12: M30 = value; break; case 13: M31 = value; break; case 14: M32 = value; break; case 15: M33 = value; break;
          default: throw new IndexOutOfRangeException();
        }
      }
    }

    public bool IsIdentity => this == Identity;
    public bool IsValid { get { for (int i = 0; i < 16; i++) if (!RhinoMath.IsValidDouble(this[i / 4, i % 4])) return false; return true; } }
    public bool IsZero { get { for (int i = 0; i < 16; i++) if (this[i / 4, i % 4] != 0) return false; return true; } }

    public static Transform Translation(Vector3d motion) => Translation(motion.X, motion.Y, motion.Z);
    public static Transform Translation(double dx, double dy, double dz) { var t = Identity; t.M03 = dx; t.M13 = dy; t.M23 = dz; return t; }
    public static Transform Scale(Point3d anchor, double factor) => Scale(new Plane(anchor, Vector3d.XAxis, Vector3d.YAxis), factor, factor, factor);
    public static Transform Scale(Plane plane, double x, double y, double z)
    {
      var s = Identity; s.M00 = x; s.M11 = y; s.M22 = z;
      return ChangeBasis(plane, Plane.WorldXY) * s * ChangeBasis(Plane.WorldXY, plane);
    }
    public static Transform Rotation(double angleRadians, Vector3d axis, Point3d center)
    {
      var a = axis; if (!a.Unitize()) return Identity;
      double c = System.Math.Cos(angleRadians), s = System.Math.Sin(angleRadians), t = 1 - c;
      var r = Identity;
      r.M00 = t * a.X * a.X + c; r.M01 = t * a.X * a.Y - s * a.Z; r.M02 = t * a.X * a.Z + s * a.Y;
      r.M10 = t * a.X * a.Y + s * a.Z; r.M11 = t * a.Y * a.Y + c; r.M12 = t * a.Y * a.Z - s * a.X;
      r.M20 = t * a.X * a.Z - s * a.Y; r.M21 = t * a.Y * a.Z + s * a.X; r.M22 = t * a.Z * a.Z + c;
      return Translation(new Vector3d(center)) * r * Translation(-new Vector3d(center));
    }
    public static Transform Rotation(Vector3d startDirection, Vector3d endDirection, Point3d rotationCenter)
    {
      var axis = Vector3d.CrossProduct(startDirection, endDirection);
      var angle = Vector3d.VectorAngle(startDirection, endDirection);
      if (axis.IsTiny()) { if (angle < 1e-12) return Identity; axis.PerpendicularTo(startDirection); }
      return Rotation(angle, axis, rotationCenter);
    }
    /// <summary>Maps coordinates in plane0 to the same coordinates in plane1.</summary>
    /// <summary>Maps world coordinates relative to plane0 into coordinates relative to plane1.</summary>
    public static Transform ChangeBasis(Plane plane0, Plane plane1) => ToFrame(plane1) * FromFrame(plane0);
    // frame coordinates (u,v,w) -> world point
    static Transform FromFrame(Plane p)
    {
      var t = Identity;
      t.M00 = p.XAxis.X; t.M01 = p.YAxis.X; t.M02 = p.ZAxis.X; t.M03 = p.Origin.X;
      t.M10 = p.XAxis.Y; t.M11 = p.YAxis.Y; t.M12 = p.ZAxis.Y; t.M13 = p.Origin.Y;
      t.M20 = p.XAxis.Z; t.M21 = p.YAxis.Z; t.M22 = p.ZAxis.Z; t.M23 = p.Origin.Z;
      return t;
    }
    static Transform ToFrame(Plane p) { FromFrame(p).TryGetInverse(out var inv); return inv; }

    public static Transform Multiply(Transform a, Transform b) => a * b;
    public static Transform operator *(Transform a, Transform b)
    {
      var r = new Transform();
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
        {
          double s = 0; for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j];
          r[i, j] = s;
        }
      return r;
    }
    public static Point3d operator *(Transform m, Point3d p)
    {
      double x = m.M00 * p.X + m.M01 * p.Y + m.M02 * p.Z + m.M03;
      double y = m.M10 * p.X + m.M11 * p.Y + m.M12 * p.Z + m.M13;
      double z = m.M20 * p.X + m.M21 * p.Y + m.M22 * p.Z + m.M23;
      double w = m.M30 * p.X + m.M31 * p.Y + m.M32 * p.Z + m.M33;
      if (w != 0 && w != 1) { x /= w; y /= w; z /= w; }
      return new Point3d(x, y, z);
    }
    public static Vector3d operator *(Transform m, Vector3d v) =>
      new Vector3d(m.M00 * v.X + m.M01 * v.Y + m.M02 * v.Z, m.M10 * v.X + m.M11 * v.Y + m.M12 * v.Z, m.M20 * v.X + m.M21 * v.Y + m.M22 * v.Z);
    public static bool operator ==(Transform a, Transform b) { for (int i = 0; i < 16; i++) if (a[i / 4, i % 4] != b[i / 4, i % 4]) return false; return true; }
    public static bool operator !=(Transform a, Transform b) => !(a == b);

    public Transform Transpose() { var r = new Transform(); for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[j, i] = this[i, j]; return r; }

    public bool TryGetInverse(out Transform inverse)
    {
      // Gauss-Jordan with partial pivoting
      var a = ToArray(); var inv = Identity.ToArray();
      for (int c = 0; c < 4; c++)
      {
        int p = c;
        for (int r = c + 1; r < 4; r++) if (System.Math.Abs(a[r, c]) > System.Math.Abs(a[p, c])) p = r;
        if (System.Math.Abs(a[p, c]) < 1e-14) { inverse = ZeroTransformation; return false; }
        if (p != c) for (int k = 0; k < 4; k++) { (a[c, k], a[p, k]) = (a[p, k], a[c, k]); (inv[c, k], inv[p, k]) = (inv[p, k], inv[c, k]); }
        var d = a[c, c];
        for (int k = 0; k < 4; k++) { a[c, k] /= d; inv[c, k] /= d; }
        for (int r = 0; r < 4; r++)
        {
          if (r == c) continue;
          var f = a[r, c];
          if (f == 0) continue;
          for (int k = 0; k < 4; k++) { a[r, k] -= f * a[c, k]; inv[r, k] -= f * inv[c, k]; }
        }
      }
      inverse = FromArray(inv);
      return true;
    }

    public float[] ToFloatArray(bool rowDominant)
    {
      var f = new float[16];
      for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) f[rowDominant ? i * 4 + j : j * 4 + i] = (float)this[i, j];
      return f;
    }

    double[,] ToArray() { var a = new double[4, 4]; for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) a[i, j] = this[i, j]; return a; }
    static Transform FromArray(double[,] a) { var t = new Transform(); for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) t[i, j] = a[i, j]; return t; }

    public bool Equals(Transform other) => this == other;
    public override bool Equals(object obj) => obj is Transform t && this == t;
    public override int GetHashCode() { int h = 17; for (int i = 0; i < 16; i++) h = h * 31 + this[i / 4, i % 4].GetHashCode(); return h; }
    public override string ToString()
    {
      var rows = new string[4];
      for (int i = 0; i < 4; i++) rows[i] = RhinoMath.Fmt(this[i, 0], this[i, 1], this[i, 2], this[i, 3]);
      return "R0=(" + rows[0] + "), R1=(" + rows[1] + "), R2=(" + rows[2] + "), R3=(" + rows[3] + ")";
    }
  }

  /// <summary>A dense row-major matrix of any size.</summary>
  public class Matrix
  {
    readonly double[,] m_values;
    public Matrix(int rowCount, int columnCount) { m_values = new double[rowCount, columnCount]; }
    public Matrix(Transform xform) : this(4, 4) { for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) m_values[i, j] = xform[i, j]; }
    public int RowCount => m_values.GetLength(0);
    public int ColumnCount => m_values.GetLength(1);
    public double this[int row, int column] { get => m_values[row, column]; set => m_values[row, column] = value; }
    public Matrix Duplicate() { var r = new Matrix(RowCount, ColumnCount); Array.Copy(m_values, r.m_values, m_values.Length); return r; }
  }
}
