// Stand-in for Grasshopper's data types (Grasshopper.Kernel.Types): IGH_Goo, GH_Goo<T> and the built-in goo types
// with their casts, written from the project's calls. Concrete types whose casts the project overrides with an out
// parameter declare CastTo<Q>(out Q) and re-implement IGH_Goo so that override is the one Grasshopper calls.
using System.Drawing;
using System.Globalization;
using GH_IO;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
  using Grasshopper.Kernel.Types;

  /// <summary>
  /// Lacks the ClippingBox property of Grasshopper's IGH_PreviewData, which also asks each preview
  /// item for the box that bounds its drawing; this stub keeps only the two draw calls.
  /// </summary>
  public interface IGH_PreviewData
  {
    void DrawViewportWires(GH_PreviewWireArgs args);
    void DrawViewportMeshes(GH_PreviewMeshArgs args);
  }

  public interface IGH_BakeAwareData
  {
    bool BakeGeometry(RhinoDoc doc, ObjectAttributes att, out Guid obj_guid);
  }
}

namespace Grasshopper.Kernel.Types
{
  public interface IGH_Goo : GH_ISerializable
  {
    bool IsValid { get; }
    string IsValidWhyNot { get; }
    string TypeName { get; }
    string TypeDescription { get; }
    IGH_Goo Duplicate();
    IGH_GooProxy EmitProxy();
    bool CastFrom(object source);
    bool CastTo<T>(out T target);
    object ScriptVariable();
    string ToString();
  }

  /// <summary>
  /// Carries fewer members than Grasshopper's IGH_GeometricGoo, which also exposes the reference id
  /// and the geometry-loading members; in this stub ReferenceID and IsReferencedGeometry exist only
  /// on GH_GeometricGoo&lt;T&gt;, so code that holds just the interface cannot reach them.
  /// </summary>
  public interface IGH_GeometricGoo : IGH_Goo
  {
    BoundingBox Boundingbox { get; }
    BoundingBox GetBoundingBox(Transform xform);
    IGH_GeometricGoo Transform(Transform xform);
    IGH_GeometricGoo Morph(SpaceMorph xmorph);
    IGH_GeometricGoo DuplicateGeometry();
  }


  public interface IGH_GooProxy { }

  public abstract class GH_Goo<T> : IGH_Goo
  {
    protected T m_value;
    protected GH_Goo() { }
    protected GH_Goo(T internal_data) { m_value = internal_data; }
    public virtual T Value { get => m_value; set => m_value = value; }
    public abstract bool IsValid { get; }
    public virtual string IsValidWhyNot => IsValid ? string.Empty : "Data is not valid";
    public abstract string TypeName { get; }
    public abstract string TypeDescription { get; }
    public abstract IGH_Goo Duplicate();
    public abstract override string ToString();
    public virtual IGH_GooProxy EmitProxy() => null;
    public virtual object ScriptVariable() => Value;
    public virtual bool CastFrom(object source) => false;
    /// <summary>Casts to Q when the value is a Q (so to object as its value), when this goo is a Q, or when Q is a goo type
    /// that casts from this value.</summary>
    public virtual bool CastTo<Q>(ref Q target)
    {
      if (m_value is Q v) { target = v; return true; }
      if (this is Q self) { target = self; return true; }
      if (typeof(IGH_Goo).IsAssignableFrom(typeof(Q)) && !typeof(Q).IsAbstract && !typeof(Q).IsInterface && typeof(Q).GetConstructor(Type.EmptyTypes) != null)
      {
        var goo = (IGH_Goo)Activator.CreateInstance(typeof(Q));
        if (goo.GetType() != GetType() && goo.CastFrom(m_value)) { target = (Q)goo; return true; }
      }
      return false;
    }
    bool IGH_Goo.CastTo<Q>(out Q target) { target = default; return CastTo(ref target); }
    /// <summary>
    /// Writes nothing and reports success, and Read leaves the value unchanged. So the goo types
    /// here that don't override them (time, guid, domain, vector, plane, line, circle, box and
    /// others) store no value, whereas Grasshopper's own goo types of those kinds write and read
    /// theirs.
    /// </summary>
    public virtual bool Write(GH_IWriter writer) => true;
    public virtual bool Read(GH_IReader reader) => true;
  }

  /// <summary>Conversions the built-in goo types share.</summary>
  internal static class GooConvert
  {
    public static object Unwrap(object source) => source is IGH_Goo g ? g.ScriptVariable() : source;
    public static bool ToDouble(object source, out double value)
    {
      value = 0; var s = Unwrap(source);
      switch (s)
      {
        case double d: value = d; return true;
        case float f: value = f; return true;
        case int i: value = i; return true;
        case long l: value = l; return true;
        case short sh: value = sh; return true;
        case byte b: value = b; return true;
        case decimal m: value = (double)m; return true;
        case bool bo: value = bo ? 1 : 0; return true;
        case string str: return double.TryParse(str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) || double.TryParse(str.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        default: return false;
      }
    }
    public static bool ToInt(object source, out int value)
    {
      value = 0; var s = Unwrap(source);
      if (s is int i) { value = i; return true; }
      if (s is string str && int.TryParse(str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return true;
      if (!ToDouble(s, out var d) || double.IsNaN(d) || d > int.MaxValue || d < int.MinValue) return false;
      value = (int)Math.Round(d, MidpointRounding.AwayFromZero); return true;
    }
    public static bool ToBool(object source, out bool value)
    {
      value = false; var s = Unwrap(source);
      if (s is bool b) { value = b; return true; }
      if (s is string str)
      {
        switch (str.Trim().ToLowerInvariant())
        {
          case "true": case "yes": case "y": case "t": case "1": value = true; return true;
          case "false": case "no": case "n": case "f": case "0": value = false; return true;
        }
        return false;
      }
      if (ToDouble(s, out var d)) { value = d != 0; return true; }
      return false;
    }
    public static string ToText(object source)
    {
      var s = Unwrap(source);
      return s switch { null => null, string str => str, IFormattable f => f.ToString(null, CultureInfo.InvariantCulture), _ => source is IGH_Goo g ? g.ToString() : s.ToString() };
    }
    public static bool ToColor(object source, out Color value)
    {
      value = Color.Empty; var s = Unwrap(source);
      if (s is Color c) { value = c; return true; }
      if (s is int argb) { value = Color.FromArgb(argb); return true; }
      if (!(s is string str)) return false;
      str = str.Trim();
      if (str.StartsWith("#"))
      {
        var hex = str.Substring(1);
        if (hex.Length == 6) hex = "FF" + hex;
        if (hex.Length == 8 && int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var x)) { value = Color.FromArgb(x); return true; }
        return false;
      }
      var parts = str.Split(',');
      if (parts.Length == 3 || parts.Length == 4)
      {
        var n = parts.Select(p => int.TryParse(p.Trim(), out var v) ? v : -1).ToArray();
        if (n.Any(v => v < 0 || v > 255)) return false;
        value = n.Length == 3 ? Color.FromArgb(n[0], n[1], n[2]) : Color.FromArgb(n[0], n[1], n[2], n[3]);
        return true;
      }
      var named = Color.FromName(str);
      if (named.IsKnownColor) { value = named; return true; }
      return false;
    }
    public static bool ToPoint(object source, out Point3d value)
    {
      value = Point3d.Unset; var s = Unwrap(source);
      switch (s)
      {
        case Point3d p: value = p; return true;
        case Point3f f: value = new Point3d(f); return true;
        case Vector3d v: value = new Point3d(v); return true;
        case Rhino.Geometry.Point pt: value = pt.Location; return true;
        case Point2d p2: value = new Point3d(p2.X, p2.Y, 0); return true;
        case Point2f p2f: value = new Point3d(p2f.X, p2f.Y, 0); return true;
        case string str:
          var parts = str.Trim().Trim('{', '}', '(', ')', '[', ']').Split(',');
          if (parts.Length < 2 || parts.Length > 3) return false;
          var d = new double[3];
          for (int i = 0; i < parts.Length; i++) if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d[i])) return false;
          value = new Point3d(d[0], d[1], d[2]); return true;
        default: return false;
      }
    }
    public static bool ToCurve(object source, out Curve value)
    {
      var s = Unwrap(source);
      value = s switch
      {
        Curve c => c.DuplicateCurve(),
        Line l => new LineCurve(l),
        Circle c => new ArcCurve(c),
        Arc a => new ArcCurve(a),
        Polyline p => new PolylineCurve(p),
        Rectangle3d r => r.ToPolyline().ToPolylineCurve(),
        Ellipse e => e.ToNurbsCurve(),
        _ => null,
      };
      return value != null;
    }
    public static bool ToBrep(object source, out Brep value)
    {
      var s = Unwrap(source);
      value = s switch
      {
        Brep b => b.DuplicateBrep(),
        Extrusion e => e.ToBrep(),
        Surface f => Brep.CreateFromSurface(f),
        Box b => Brep.CreateFromBox(b),
        BoundingBox bb => Brep.CreateFromBox(bb),
        Sphere sp => Brep.CreateFromSphere(sp),
        Cylinder cy => Brep.CreateFromCylinder(cy, true, true),
        _ => null,
      };
      return value != null;
    }
    /// <summary>The built-in goo for a plain value (GH_ObjectWrapper when there is none).</summary>
    public static IGH_Goo ToGoo(object value)
    {
      switch (value)
      {
        case null: return null;
        case IGH_Goo g: return g;
        case double d: return new GH_Number(d);
        case float f: return new GH_Number(f);
        case int i: return new GH_Integer(i);
        case long l when l >= int.MinValue && l <= int.MaxValue: return new GH_Integer((int)l);
        case bool b: return new GH_Boolean(b);
        case string s: return new GH_String(s);
        case Color c: return new GH_Colour(c);
        case Point3d p: return new GH_Point(p);
        case Point3f p: return new GH_Point(new Point3d(p));
        case Vector3d v: return new GH_Vector(v);
        case Plane p: return new GH_Plane(p);
        case Line l: return new GH_Line(l);
        case Circle c: return new GH_Circle(c);
        case Arc a: return new GH_Arc(a);
        case Box b: return new GH_Box(b);
        case Rectangle3d r: return new GH_Rectangle(r);
        case Interval i: return new GH_Interval(i);
        case UVInterval i: return new GH_Interval2D(i);
        case Transform t: return new GH_Transform(t);
        case Matrix m: return new GH_Matrix(m);
        case DateTime t: return new GH_Time(t);
        case Guid g: return new GH_Guid(g);
        case Complex c: return new GH_ComplexNumber(c);
        case GH_Path p: return new GH_StructurePath(p);
        case Polyline p: return new GH_Curve(new PolylineCurve(p));
        case Rhino.Geometry.Point p: return new GH_Point(p.Location);
        case Curve c: return new GH_Curve(c);
        case Extrusion e: return new GH_Extrusion(e);
        case Brep b: return b.Faces.Count == 1 ? (IGH_Goo)new GH_Surface(b) : new GH_Brep(b);
        case Surface s: return new GH_Surface(s);
        case Mesh m: return new GH_Mesh(m);
        case SubD s: return new GH_SubD(s);
        case TextDot t: return new GH_TextDot(t);
        case TextEntity t: return new GH_TextEntity(t);
        case Hatch h: return new GH_Hatch(h);
        case LinearDimension d: return new GH_LinearDimension(d);
        case AngularDimension d: return new GH_AngularDimension(d);
        case RadialDimension d: return new GH_RadialDimension(d);
        case OrdinateDimension d: return new GH_OrdinateDimension(d);
        case Leader d: return new GH_Leader(d);
        case Centermark d: return new GH_Centermark(d);
        case Rhino.Display.DisplayMaterial m: return new GH_Material(m);
        default: return new GH_ObjectWrapper(value);
      }
    }
  }

  public class GH_Number : GH_Goo<double>, IGH_Goo
  {
    public GH_Number() { }
    public GH_Number(double number) : base(number) { }
    public override bool IsValid => RhinoMath.IsValidDouble(m_value);
    public override string TypeName => "Number";
    public override string TypeDescription => "A double precision floating point number";
    public override IGH_Goo Duplicate() => new GH_Number(m_value);
    public override string ToString() => m_value.ToString(CultureInfo.InvariantCulture);
    public override bool CastFrom(object source) { if (!GooConvert.ToDouble(source, out var d)) return false; m_value = d; return true; }
    public virtual bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(int) || typeof(Q) == typeof(GH_Integer)) { var i = (int)Math.Round(m_value, MidpointRounding.AwayFromZero); target = typeof(Q) == typeof(int) ? (Q)(object)i : (Q)(object)new GH_Integer(i); return true; }
      if (typeof(Q) == typeof(bool) || typeof(Q) == typeof(GH_Boolean)) { target = typeof(Q) == typeof(bool) ? (Q)(object)(m_value != 0) : (Q)(object)new GH_Boolean(m_value != 0); return true; }
      if (typeof(Q) == typeof(string) || typeof(Q) == typeof(GH_String)) { target = typeof(Q) == typeof(string) ? (Q)(object)ToString() : (Q)(object)new GH_String(ToString()); return true; }
      if (typeof(Q) == typeof(Complex)) { target = (Q)(object)new Complex(m_value, 0); return true; }
      return base.CastTo(ref target);
    }
    public override bool Write(GH_IWriter writer) { writer.SetDouble("number", m_value); return true; }
    public override bool Read(GH_IReader reader) { m_value = reader.GetDouble("number"); return true; }
  }

  public class GH_Integer : GH_Goo<int>, IGH_Goo
  {
    public GH_Integer() { }
    public GH_Integer(int number) : base(number) { }
    public override bool IsValid => true;
    public override string TypeName => "Integer";
    public override string TypeDescription => "A 32-bit signed integer";
    public override IGH_Goo Duplicate() => new GH_Integer(m_value);
    public override string ToString() => m_value.ToString(CultureInfo.InvariantCulture);
    public override bool CastFrom(object source) { if (!GooConvert.ToInt(source, out var i)) return false; m_value = i; return true; }
    public virtual bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(double) || typeof(Q) == typeof(GH_Number)) { target = typeof(Q) == typeof(double) ? (Q)(object)(double)m_value : (Q)(object)new GH_Number(m_value); return true; }
      if (typeof(Q) == typeof(bool) || typeof(Q) == typeof(GH_Boolean)) { target = typeof(Q) == typeof(bool) ? (Q)(object)(m_value != 0) : (Q)(object)new GH_Boolean(m_value != 0); return true; }
      if (typeof(Q) == typeof(string) || typeof(Q) == typeof(GH_String)) { target = typeof(Q) == typeof(string) ? (Q)(object)ToString() : (Q)(object)new GH_String(ToString()); return true; }
      return base.CastTo(ref target);
    }
    public override bool Write(GH_IWriter writer) { writer.SetInt32("number", m_value); return true; }
    public override bool Read(GH_IReader reader) { m_value = reader.GetInt32("number"); return true; }
  }

  public class GH_Boolean : GH_Goo<bool>, IGH_Goo
  {
    public GH_Boolean() { }
    public GH_Boolean(bool value) : base(value) { }
    public override bool IsValid => true;
    public override string TypeName => "Boolean";
    public override string TypeDescription => "A boolean value (True or False)";
    public override IGH_Goo Duplicate() => new GH_Boolean(m_value);
    public override string ToString() => m_value ? "True" : "False";
    public override bool CastFrom(object source) { if (!GooConvert.ToBool(source, out var b)) return false; m_value = b; return true; }
    public virtual bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(int) || typeof(Q) == typeof(GH_Integer)) { target = typeof(Q) == typeof(int) ? (Q)(object)(m_value ? 1 : 0) : (Q)(object)new GH_Integer(m_value ? 1 : 0); return true; }
      if (typeof(Q) == typeof(double) || typeof(Q) == typeof(GH_Number)) { target = typeof(Q) == typeof(double) ? (Q)(object)(m_value ? 1.0 : 0.0) : (Q)(object)new GH_Number(m_value ? 1 : 0); return true; }
      if (typeof(Q) == typeof(string) || typeof(Q) == typeof(GH_String)) { target = typeof(Q) == typeof(string) ? (Q)(object)ToString() : (Q)(object)new GH_String(ToString()); return true; }
      return base.CastTo(ref target);
    }
    public override bool Write(GH_IWriter writer) { writer.SetBoolean("boolean", m_value); return true; }
    public override bool Read(GH_IReader reader) { m_value = reader.GetBoolean("boolean"); return true; }
  }

  public class GH_String : GH_Goo<string>, IGH_Goo
  {
    public GH_String() { m_value = string.Empty; }
    public GH_String(string text) : base(text) { }
    public override bool IsValid => m_value != null;
    public override string TypeName => "Text";
    public override string TypeDescription => "A text string";
    public override IGH_Goo Duplicate() => new GH_String(m_value);
    public override string ToString() => m_value ?? string.Empty;
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s == null || s is IGH_Goo) return false;
      m_value = GooConvert.ToText(source); return true;
    }
    public virtual bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(double) || typeof(Q) == typeof(GH_Number)) { if (!GooConvert.ToDouble(m_value, out var d)) return false; target = typeof(Q) == typeof(double) ? (Q)(object)d : (Q)(object)new GH_Number(d); return true; }
      if (typeof(Q) == typeof(int) || typeof(Q) == typeof(GH_Integer)) { if (!GooConvert.ToInt(m_value, out var i)) return false; target = typeof(Q) == typeof(int) ? (Q)(object)i : (Q)(object)new GH_Integer(i); return true; }
      if (typeof(Q) == typeof(bool) || typeof(Q) == typeof(GH_Boolean)) { if (!GooConvert.ToBool(m_value, out var b)) return false; target = typeof(Q) == typeof(bool) ? (Q)(object)b : (Q)(object)new GH_Boolean(b); return true; }
      if (typeof(Q) == typeof(Color) || typeof(Q) == typeof(GH_Colour)) { if (!GooConvert.ToColor(m_value, out var c)) return false; target = typeof(Q) == typeof(Color) ? (Q)(object)c : (Q)(object)new GH_Colour(c); return true; }
      if (typeof(Q) == typeof(Point3d) || typeof(Q) == typeof(GH_Point)) { if (!GooConvert.ToPoint(m_value, out var p)) return false; target = typeof(Q) == typeof(Point3d) ? (Q)(object)p : (Q)(object)new GH_Point(p); return true; }
      return base.CastTo(ref target);
    }
    public override bool Write(GH_IWriter writer) { writer.SetString("string", m_value); return true; }
    public override bool Read(GH_IReader reader) { m_value = reader.GetString("string"); return true; }
  }

  public class GH_Colour : GH_Goo<Color>
  {
    public GH_Colour() { }
    public GH_Colour(Color colour) : base(colour) { }
    public override bool IsValid => true;
    public override string TypeName => "Colour";
    public override string TypeDescription => "ARGB Colour";
    public override IGH_Goo Duplicate() => new GH_Colour(m_value);
    public override string ToString() => m_value.A + "," + m_value.R + "," + m_value.G + "," + m_value.B;
    public override bool CastFrom(object source) { if (!GooConvert.ToColor(source, out var c)) return false; m_value = c; return true; }
    public override bool CastTo<Q>(ref Q target)
    {
      if (typeof(Q) == typeof(string)) { target = (Q)(object)ToString(); return true; }
      if (typeof(Q) == typeof(GH_String)) { target = (Q)(object)new GH_String(ToString()); return true; }
      return base.CastTo(ref target);
    }
    public override bool Write(GH_IWriter writer) { writer.SetDrawingColor("colour", m_value); return true; }
    public override bool Read(GH_IReader reader) { m_value = reader.GetDrawingColor("colour"); return true; }
  }

  public class GH_Time : GH_Goo<DateTime>
  {
    public GH_Time() { }
    public GH_Time(DateTime time) : base(time) { }
    public override bool IsValid => true;
    public override string TypeName => "Time";
    public override string TypeDescription => "A date and time";
    public override IGH_Goo Duplicate() => new GH_Time(m_value);
    public override string ToString() => m_value.ToString(CultureInfo.InvariantCulture);
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is DateTime t) { m_value = t; return true; }
      if (s is string str && DateTime.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.None, out t)) { m_value = t; return true; }
      return false;
    }
  }

  public class GH_Guid : GH_Goo<Guid>
  {
    public GH_Guid() { }
    public GH_Guid(Guid id) : base(id) { }
    public override bool IsValid => true;
    public override string TypeName => "Guid";
    public override string TypeDescription => "A globally unique identifier";
    public override IGH_Goo Duplicate() => new GH_Guid(m_value);
    public override string ToString() => m_value.ToString();
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Guid g) { m_value = g; return true; }
      if (s is string str && Guid.TryParse(str, out g)) { m_value = g; return true; }
      return false;
    }
  }

  [Serializable]
  public struct Complex : IEquatable<Complex>
  {
    public Complex(double real, double imaginary) { Real = real; Imaginary = imaginary; }
    public double Real { get; set; }
    public double Imaginary { get; set; }
    public bool Equals(Complex other) => Real == other.Real && Imaginary == other.Imaginary;
    public override bool Equals(object obj) => obj is Complex c && Equals(c);
    public override int GetHashCode() => Real.GetHashCode() ^ Imaginary.GetHashCode();
    public override string ToString() => Imaginary >= 0 ? Real.ToString(CultureInfo.InvariantCulture) + "+" + Imaginary.ToString(CultureInfo.InvariantCulture) + "i" : Real.ToString(CultureInfo.InvariantCulture) + Imaginary.ToString(CultureInfo.InvariantCulture) + "i";
  }

  public class GH_ComplexNumber : GH_Goo<Complex>
  {
    public GH_ComplexNumber() { }
    public GH_ComplexNumber(Complex value) : base(value) { }
    public override bool IsValid => true;
    public override string TypeName => "Complex";
    public override string TypeDescription => "A complex number";
    public override IGH_Goo Duplicate() => new GH_ComplexNumber(m_value);
    public override string ToString() => m_value.ToString();
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Complex c) { m_value = c; return true; }
      if (GooConvert.ToDouble(s, out var d)) { m_value = new Complex(d, 0); return true; }
      return false;
    }
  }

  public class GH_Interval : GH_Goo<Interval>
  {
    public GH_Interval() { }
    public GH_Interval(Interval interval) : base(interval) { }
    public override bool IsValid => m_value.IsValid;
    public override string TypeName => "Domain";
    public override string TypeDescription => "A numeric domain";
    public override IGH_Goo Duplicate() => new GH_Interval(m_value);
    public override string ToString() => m_value.T0.ToString(CultureInfo.InvariantCulture) + " To " + m_value.T1.ToString(CultureInfo.InvariantCulture);
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Interval i) { m_value = i; return true; }
      if (GooConvert.ToDouble(s, out var d)) { m_value = new Interval(Math.Min(0, d), Math.Max(0, d)); return true; }
      if (s is string str)
      {
        var parts = str.Split(new[] { " To ", " to ", "," }, StringSplitOptions.None);
        if (parts.Length == 2 && GooConvert.ToDouble(parts[0], out var a) && GooConvert.ToDouble(parts[1], out var b)) { m_value = new Interval(a, b); return true; }
      }
      return false;
    }
  }

  [Serializable]
  public struct UVInterval
  {
    public Interval U { get; set; }
    public Interval V { get; set; }
    public bool IsValid => U.IsValid && V.IsValid;
  }

  public class GH_Interval2D : GH_Goo<UVInterval>
  {
    public GH_Interval2D() { }
    public GH_Interval2D(UVInterval interval) : base(interval) { }
    public override bool IsValid => m_value.IsValid;
    public override string TypeName => "Domain²";
    public override string TypeDescription => "A two-dimensional numeric domain";
    public override IGH_Goo Duplicate() => new GH_Interval2D(m_value);
    public override string ToString() => "u:" + new GH_Interval(m_value.U) + " v:" + new GH_Interval(m_value.V);
    public override bool CastFrom(object source) { if (GooConvert.Unwrap(source) is UVInterval i) { m_value = i; return true; } return false; }
  }

  public class GH_Transform : GH_Goo<Transform>
  {
    public GH_Transform() { m_value = Rhino.Geometry.Transform.Identity; }
    public GH_Transform(Transform transform) : base(transform) { }
    public override bool IsValid => m_value.IsValid;
    public override string TypeName => "Transform";
    public override string TypeDescription => "A 4x4 transformation matrix";
    public override IGH_Goo Duplicate() => new GH_Transform(m_value);
    public override string ToString() => m_value.IsIdentity ? "Identity Transform" : "Transform (" + m_value + ")";
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Transform t) { m_value = t; return true; }
      if (s is Matrix m && m.RowCount == 4 && m.ColumnCount == 4) { var x = new Transform(); for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) x[i, j] = m[i, j]; m_value = x; return true; }
      return false;
    }
    public override bool CastTo<Q>(ref Q target)
    {
      if (typeof(Q) == typeof(Matrix)) { target = (Q)(object)new Matrix(m_value); return true; }
      return base.CastTo(ref target);
    }
    public override bool Write(GH_IWriter writer) { writer.SetDoubleArray("xform", Enumerable.Range(0, 16).Select(i => m_value[i / 4, i % 4]).ToArray()); return true; }
    public override bool Read(GH_IReader reader)
    {
      if (!reader.ItemExists("xform")) return true;
      var a = reader.GetDoubleArray("xform"); var t = new Transform(); for (int i = 0; i < 16; i++) t[i / 4, i % 4] = a[i]; m_value = t; return true;
    }
  }

  public class GH_Matrix : GH_Goo<Matrix>
  {
    public GH_Matrix() { }
    public GH_Matrix(Matrix matrix) : base(matrix) { }
    public override bool IsValid => m_value != null;
    public override string TypeName => "Matrix";
    public override string TypeDescription => "A two-dimensional matrix";
    public override IGH_Goo Duplicate() => new GH_Matrix(m_value?.Duplicate());
    public override string ToString() => m_value == null ? "Null matrix" : "Matrix (" + m_value.RowCount + "x" + m_value.ColumnCount + ")";
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Matrix m) { m_value = m; return true; }
      if (s is Transform t) { m_value = new Matrix(t); return true; }
      return false;
    }
  }

  public class GH_Culture : GH_Goo<CultureInfo>
  {
    public GH_Culture() { }
    public GH_Culture(CultureInfo culture) : base(culture) { }
    public override bool IsValid => m_value != null;
    public override string TypeName => "Culture";
    public override string TypeDescription => "A culture (language and formatting conventions)";
    public override IGH_Goo Duplicate() => new GH_Culture(m_value);
    public override string ToString() => m_value == null ? "Null culture" : m_value.Name;
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is CultureInfo c) { m_value = c; return true; }
      if (s is string name) { try { m_value = CultureInfo.GetCultureInfo(name); return true; } catch (CultureNotFoundException) { return false; } }
      return false;
    }
  }

  public class GH_StructurePath : GH_Goo<GH_Path>
  {
    public GH_StructurePath() { m_value = new GH_Path(0); }
    public GH_StructurePath(GH_Path path) : base(path) { }
    public override bool IsValid => m_value != null && m_value.Valid;
    public override string TypeName => "Path";
    public override string TypeDescription => "A data tree path";
    public override IGH_Goo Duplicate() => new GH_StructurePath(new GH_Path(m_value));
    public override string ToString() => m_value?.ToString() ?? "{}";
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is GH_Path p) { m_value = new GH_Path(p); return true; }
      if (s is string str && GH_Path.TryParse(str, out p)) { m_value = p; return true; }
      if (GooConvert.ToInt(s, out var i)) { m_value = new GH_Path(i); return true; }
      return false;
    }
  }

  public class GH_Material : GH_Goo<Rhino.Display.DisplayMaterial>
  {
    public GH_Material() { m_value = new Rhino.Display.DisplayMaterial(); }
    public GH_Material(Rhino.Display.DisplayMaterial material) : base(material) { }
    public override bool IsValid => m_value != null;
    public override string TypeName => "Shader";
    public override string TypeDescription => "A display material";
    public override IGH_Goo Duplicate() => new GH_Material(new Rhino.Display.DisplayMaterial(m_value));
    public override string ToString() => m_value == null ? "Null shader" : "Shader (" + new GH_Colour(m_value.Diffuse) + ")";
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Rhino.Display.DisplayMaterial m) { m_value = m; return true; }
      if (s is Material rm) { m_value = new Rhino.Display.DisplayMaterial(rm); return true; }
      if (GooConvert.ToColor(s, out var c)) { m_value = new Rhino.Display.DisplayMaterial(c); return true; }
      return false;
    }
  }

  public class GH_ObjectWrapper : GH_Goo<object>, IGH_Goo
  {
    public GH_ObjectWrapper() { }
    public GH_ObjectWrapper(object data) : base(data) { }
    public override bool IsValid => m_value != null;
    public override string TypeName => m_value == null ? "Null" : m_value.GetType().Name;
    public override string TypeDescription => "A wrapped object";
    public override IGH_Goo Duplicate() => new GH_ObjectWrapper(m_value);
    public override string ToString() => m_value?.ToString() ?? "Null";
    public override bool CastFrom(object source) { m_value = source is IGH_Goo g ? g.ScriptVariable() : source; return true; }
    public virtual bool CastTo<Q>(out Q target)
    {
      target = default;
      if (m_value is Q q) { target = q; return true; }
      if (m_value is IGH_Goo g) return g.CastTo(out target);
      return base.CastTo(ref target);
    }
  }

  /// <summary>A goo that holds geometry: bounding box, transforms, duplication and baking from its value.</summary>
  public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo, IGH_Goo
  {
    protected GH_GeometricGoo() { }
    protected GH_GeometricGoo(T internal_data) : base(internal_data) { }
    public virtual Guid ReferenceID { get; set; }
    public virtual bool IsReferencedGeometry => ReferenceID != Guid.Empty;
    public abstract BoundingBox Boundingbox { get; }
    public abstract BoundingBox GetBoundingBox(Transform xform);
    public abstract IGH_GeometricGoo Transform(Transform xform);
    public abstract IGH_GeometricGoo Morph(SpaceMorph xmorph);
    public abstract IGH_GeometricGoo DuplicateGeometry();
    public override IGH_Goo Duplicate() => DuplicateGeometry();
    public virtual bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(GeometryBase) || typeof(Q).IsSubclassOf(typeof(GeometryBase)))
      {
        var g = AsGeometry();
        if (g is Q q) { target = q; return true; }
      }
      if (typeof(Q) == typeof(Guid) && IsReferencedGeometry) { target = (Q)(object)ReferenceID; return true; }
      return base.CastTo(ref target);
    }
    /// <summary>The value as a GeometryBase (for the value types, the matching geometry object).</summary>
    protected virtual GeometryBase AsGeometry() => m_value as GeometryBase;
    public virtual bool BakeGeometry(RhinoDoc doc, ObjectAttributes att, out Guid obj_guid)
    {
      var g = AsGeometry();
      obj_guid = g == null || doc == null ? Guid.Empty : doc.Objects.Add(g, att);
      return obj_guid != Guid.Empty;
    }
    protected static BoundingBox BoxOf(GeometryBase g, Transform xform) => g == null ? BoundingBox.Empty : g.GetBoundingBox(xform);
  }

  /// <summary>Shared implementation for goo types that hold a GeometryBase.</summary>
  public abstract class GH_GeometryGooBase<T> : GH_GeometricGoo<T>, IGH_PreviewData, IGH_BakeAwareData where T : GeometryBase
  {
    protected GH_GeometryGooBase() { }
    protected GH_GeometryGooBase(T geometry) : base(geometry) { }
    public override bool IsValid => m_value != null && m_value.IsValid;
    public override string IsValidWhyNot => m_value == null ? "No geometry" : IsValid ? string.Empty : "Invalid geometry";
    public override BoundingBox Boundingbox => m_value?.GetBoundingBox(true) ?? BoundingBox.Empty;
    public override BoundingBox GetBoundingBox(Transform xform) => BoxOf(m_value, xform);
    public override IGH_GeometricGoo Transform(Transform xform)
    {
      if (m_value == null) return null;
      var g = (T)m_value.Duplicate(); g.Transform(xform);
      var r = (GH_GeometryGooBase<T>)DuplicateGeometry(); r.m_value = g; r.ReferenceID = Guid.Empty; return r;
    }
    public override IGH_GeometricGoo Morph(SpaceMorph xmorph)
    {
      if (m_value == null) return null;
      var g = (T)m_value.Duplicate(); if (!xmorph.Morph(g)) return null;
      var r = (GH_GeometryGooBase<T>)DuplicateGeometry(); r.m_value = g; r.ReferenceID = Guid.Empty; return r;
    }
    /// <summary>
    /// Empty, so geometry held by these types draws nothing in the viewport, unlike Grasshopper's
    /// geometry goo such as GH_Curve or GH_Brep, which draw their value in the preview.
    /// </summary>
    public virtual void DrawViewportWires(GH_PreviewWireArgs args) { }
    public virtual void DrawViewportMeshes(GH_PreviewMeshArgs args) { }
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is T t) { m_value = (T)t.Duplicate(); return true; }
      if (s is Guid id && RhinoDoc.ActiveDoc?.Objects.FindId(id)?.Geometry is T g) { ReferenceID = id; m_value = (T)g.Duplicate(); return true; }
      return false;
    }
    public override string ToString() => m_value == null ? "Null " + TypeName : TypeName;
    public override bool Write(GH_IWriter writer)
    {
      if (ReferenceID != Guid.Empty) writer.SetGuid("RefID", ReferenceID);
      if (m_value != null)
        using (var ms = new MemoryStream()) { new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(ms, m_value); writer.SetByteArray("ON_Data", ms.ToArray()); }
      return true;
    }
    public override bool Read(GH_IReader reader)
    {
      if (reader.ItemExists("RefID")) ReferenceID = reader.GetGuid("RefID");
      if (reader.ItemExists("ON_Data"))
        using (var ms = new MemoryStream(reader.GetByteArray("ON_Data"))) m_value = (T)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(ms);
      return true;
    }
  }

  /// <summary>Shared implementation for goo types that hold a value-type shape.</summary>
  public abstract class GH_ShapeGooBase<T> : GH_GeometricGoo<T>, IGH_PreviewData, IGH_BakeAwareData where T : struct
  {
    protected GH_ShapeGooBase() { }
    protected GH_ShapeGooBase(T value) : base(value) { }
    protected abstract T Transformed(T value, Transform xform);
    protected abstract IEnumerable<Point3d> Points(T value);
    public override BoundingBox Boundingbox => new BoundingBox(Points(m_value));
    public override BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(Points(m_value), xform);
    public override IGH_GeometricGoo Transform(Transform xform) { var r = (GH_ShapeGooBase<T>)DuplicateGeometry(); r.m_value = Transformed(m_value, xform); return r; }
    public override IGH_GeometricGoo Morph(SpaceMorph xmorph)
    {
      var g = AsGeometry(); if (g == null || !xmorph.Morph(g)) return null;
      return GooConvert.ToGoo(g) as IGH_GeometricGoo;
    }
    /// <summary>
    /// Also empty, so points, vectors, planes, lines, circles and the other shape goo draw nothing,
    /// whereas Grasshopper's GH_Point, GH_Line and the like draw themselves in the preview.
    /// </summary>
    public virtual void DrawViewportWires(GH_PreviewWireArgs args) { }
    public virtual void DrawViewportMeshes(GH_PreviewMeshArgs args) { }
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is T t) { m_value = t; return true; }
      return false;
    }
  }

  public class GH_Point : GH_ShapeGooBase<Point3d>
  {
    public GH_Point() { m_value = Point3d.Origin; }
    public GH_Point(Point3d point) : base(point) { }
    public GH_Point(GH_Point other) : base(other.m_value) { ReferenceID = other.ReferenceID; }
    public override bool IsValid => m_value.IsValid;
    public override string TypeName => "Point";
    public override string TypeDescription => "A 3D point";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Point(this);
    public override string ToString() => "{" + m_value + "}";
    protected override Point3d Transformed(Point3d value, Transform xform) => xform * value;
    protected override IEnumerable<Point3d> Points(Point3d value) { yield return value; }
    protected override GeometryBase AsGeometry() => new Rhino.Geometry.Point(m_value);
    public override bool CastFrom(object source)
    {
      if (GooConvert.Unwrap(source) is Guid id && RhinoDoc.ActiveDoc?.Objects.FindId(id)?.Geometry is Rhino.Geometry.Point p) { ReferenceID = id; m_value = p.Location; return true; }
      if (!GooConvert.ToPoint(source, out var v)) return false;
      m_value = v; return true;
    }
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(Point3d)) { target = (Q)(object)m_value; return true; }
      if (typeof(Q) == typeof(Vector3d)) { target = (Q)(object)new Vector3d(m_value); return true; }
      if (typeof(Q) == typeof(GH_Vector)) { target = (Q)(object)new GH_Vector(new Vector3d(m_value)); return true; }
      if (typeof(Q) == typeof(Rhino.Geometry.Point)) { target = (Q)(object)new Rhino.Geometry.Point(m_value); return true; }
      if (typeof(Q) == typeof(Plane)) { target = (Q)(object)new Plane(m_value, Vector3d.XAxis, Vector3d.YAxis); return true; }
      return base.CastTo(out target);
    }
    public override bool Write(GH_IWriter writer) { writer.SetDoubleArray("point", new[] { m_value.X, m_value.Y, m_value.Z }); return true; }
    public override bool Read(GH_IReader reader) { if (reader.ItemExists("point")) { var a = reader.GetDoubleArray("point"); m_value = new Point3d(a[0], a[1], a[2]); } return true; }
  }

  public class GH_Vector : GH_ShapeGooBase<Vector3d>
  {
    public GH_Vector() { }
    public GH_Vector(Vector3d vector) : base(vector) { }
    public GH_Vector(GH_Vector other) : base(other.m_value) { }
    public override bool IsValid => m_value.IsValid;
    public override string TypeName => "Vector";
    public override string TypeDescription => "A 3D vector";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Vector(this);
    public override string ToString() => "{" + m_value + "}";
    protected override Vector3d Transformed(Vector3d value, Transform xform) => xform * value;
    protected override IEnumerable<Point3d> Points(Vector3d value) { yield return Point3d.Origin; yield return new Point3d(value); }
    protected override GeometryBase AsGeometry() => new LineCurve(Point3d.Origin, new Point3d(m_value));
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Vector3d v) { m_value = v; return true; }
      if (s is Vector3f f) { m_value = f; return true; }
      if (!GooConvert.ToPoint(s, out var p)) return false;
      m_value = new Vector3d(p); return true;
    }
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(Vector3d)) { target = (Q)(object)m_value; return true; }
      if (typeof(Q) == typeof(Point3d)) { target = (Q)(object)new Point3d(m_value); return true; }
      if (typeof(Q) == typeof(GH_Point)) { target = (Q)(object)new GH_Point(new Point3d(m_value)); return true; }
      return base.CastTo(out target);
    }
  }

  public class GH_Plane : GH_ShapeGooBase<Plane>
  {
    public GH_Plane() { m_value = Plane.WorldXY; }
    public GH_Plane(Plane plane) : base(plane) { }
    public GH_Plane(GH_Plane other) : base(other.m_value) { }
    public override bool IsValid => m_value.IsValid;
    public override string TypeName => "Plane";
    public override string TypeDescription => "A 3D plane";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Plane(this);
    public override string ToString() => "Plane (O:" + m_value.Origin + " Z:" + m_value.ZAxis + ")";
    protected override Plane Transformed(Plane value, Transform xform) { value.Transform(xform); return value; }
    protected override IEnumerable<Point3d> Points(Plane value) { yield return value.Origin; }
    protected override GeometryBase AsGeometry() => new PlaneSurface(m_value, new Interval(-1, 1), new Interval(-1, 1));
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Plane p) { m_value = p; return true; }
      if (s is Curve c && c.TryGetPlane(out p)) { m_value = p; return true; }
      if (s is Circle ci) { m_value = ci.Plane; return true; }
      if (s is Rectangle3d r) { m_value = r.Plane; return true; }
      if (GooConvert.ToPoint(s, out var pt)) { m_value = new Plane(pt, Vector3d.XAxis, Vector3d.YAxis); return true; }
      return false;
    }
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(Plane)) { target = (Q)(object)m_value; return true; }
      if (typeof(Q) == typeof(Point3d)) { target = (Q)(object)m_value.Origin; return true; }
      return base.CastTo(out target);
    }
  }

  public class GH_Line : GH_ShapeGooBase<Line>
  {
    public GH_Line() { }
    public GH_Line(Line line) : base(line) { }
    public GH_Line(GH_Line other) : base(other.m_value) { }
    public override bool IsValid => m_value.IsValid;
    public override string TypeName => "Line";
    public override string TypeDescription => "A line segment";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Line(this);
    public override string ToString() => "Line (L:" + m_value.Length.ToString(CultureInfo.InvariantCulture) + ")";
    protected override Line Transformed(Line value, Transform xform) { value.Transform(xform); return value; }
    protected override IEnumerable<Point3d> Points(Line value) { yield return value.From; yield return value.To; }
    protected override GeometryBase AsGeometry() => new LineCurve(m_value);
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Line l) { m_value = l; return true; }
      if (s is LineCurve lc) { m_value = lc.Line; return true; }
      if (s is Curve c && c.IsLinear()) { m_value = new Line(c.PointAtStart, c.PointAtEnd); return true; }
      return false;
    }
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(Line)) { target = (Q)(object)m_value; return true; }
      if (typeof(Q) == typeof(Curve) || typeof(Q) == typeof(LineCurve)) { target = (Q)(object)new LineCurve(m_value); return true; }
      if (typeof(Q) == typeof(GH_Curve)) { target = (Q)(object)new GH_Curve(new LineCurve(m_value)); return true; }
      return base.CastTo(out target);
    }
  }

  public class GH_Circle : GH_ShapeGooBase<Circle>
  {
    public GH_Circle() { }
    public GH_Circle(Circle circle) : base(circle) { }
    public GH_Circle(GH_Circle other) : base(other.m_value) { }
    public override bool IsValid => m_value.IsValid;
    public override string TypeName => "Circle";
    public override string TypeDescription => "A circle";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Circle(this);
    public override string ToString() => "Circle (R:" + m_value.Radius.ToString(CultureInfo.InvariantCulture) + ")";
    protected override Circle Transformed(Circle value, Transform xform) { value.Transform(xform); return value; }
    protected override IEnumerable<Point3d> Points(Circle value) { var b = value.BoundingBox; yield return b.Min; yield return b.Max; }
    protected override GeometryBase AsGeometry() => new ArcCurve(m_value);
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Circle c) { m_value = c; return true; }
      if (s is Curve cu && cu.TryGetCircle(out c)) { m_value = c; return true; }
      return false;
    }
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(Circle)) { target = (Q)(object)m_value; return true; }
      if (typeof(Q) == typeof(Curve) || typeof(Q) == typeof(ArcCurve)) { target = (Q)(object)new ArcCurve(m_value); return true; }
      if (typeof(Q) == typeof(GH_Curve)) { target = (Q)(object)new GH_Curve(new ArcCurve(m_value)); return true; }
      if (typeof(Q) == typeof(Plane)) { target = (Q)(object)m_value.Plane; return true; }
      return base.CastTo(out target);
    }
  }

  public class GH_Arc : GH_ShapeGooBase<Arc>
  {
    public GH_Arc() { }
    public GH_Arc(Arc arc) : base(arc) { }
    public override bool IsValid => m_value.IsValid;
    public override string TypeName => "Arc";
    public override string TypeDescription => "A circular arc";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Arc(m_value);
    public override string ToString() => "Arc (R:" + m_value.Radius.ToString(CultureInfo.InvariantCulture) + ")";
    protected override Arc Transformed(Arc value, Transform xform) { value.Transform(xform); return value; }
    protected override IEnumerable<Point3d> Points(Arc value) { var b = value.BoundingBox(); yield return b.Min; yield return b.Max; }
    protected override GeometryBase AsGeometry() => new ArcCurve(m_value);
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Arc a) { m_value = a; return true; }
      if (s is Curve c && c.TryGetArc(out a)) { m_value = a; return true; }
      return false;
    }
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(Arc)) { target = (Q)(object)m_value; return true; }
      if (typeof(Q) == typeof(Curve) || typeof(Q) == typeof(ArcCurve)) { target = (Q)(object)new ArcCurve(m_value); return true; }
      return base.CastTo(out target);
    }
  }

  public class GH_Rectangle : GH_ShapeGooBase<Rectangle3d>
  {
    public GH_Rectangle() { }
    public GH_Rectangle(Rectangle3d rectangle) : base(rectangle) { }
    public override bool IsValid => m_value.IsValid;
    public override string TypeName => "Rectangle";
    public override string TypeDescription => "A rectangle";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Rectangle(m_value);
    public override string ToString() => "Rectangle (" + m_value.Width.ToString(CultureInfo.InvariantCulture) + " x " + m_value.Height.ToString(CultureInfo.InvariantCulture) + ")";
    protected override Rectangle3d Transformed(Rectangle3d value, Transform xform) { var p = value.Plane; p.Transform(xform); value.Plane = p; return value; }
    protected override IEnumerable<Point3d> Points(Rectangle3d value) => Enumerable.Range(0, 4).Select(value.Corner);
    protected override GeometryBase AsGeometry() => m_value.ToPolyline().ToPolylineCurve();
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(Rectangle3d)) { target = (Q)(object)m_value; return true; }
      if (typeof(Q) == typeof(Curve) || typeof(Q) == typeof(PolylineCurve)) { target = (Q)(object)m_value.ToPolyline().ToPolylineCurve(); return true; }
      return base.CastTo(out target);
    }
  }

  public class GH_Box : GH_ShapeGooBase<Box>
  {
    public GH_Box() { }
    public GH_Box(Box box) : base(box) { }
    public GH_Box(BoundingBox box) : base(new Box(box)) { }
    public override bool IsValid => m_value.IsValid;
    public override string TypeName => "Box";
    public override string TypeDescription => "A box";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Box(m_value);
    public override string ToString() => "Box (" + m_value.X.Length.ToString(CultureInfo.InvariantCulture) + " x " + m_value.Y.Length.ToString(CultureInfo.InvariantCulture) + " x " + m_value.Z.Length.ToString(CultureInfo.InvariantCulture) + ")";
    protected override Box Transformed(Box value, Transform xform) { value.Transform(xform); return value; }
    protected override IEnumerable<Point3d> Points(Box value) => value.GetCorners();
    protected override GeometryBase AsGeometry() => Brep.CreateFromBox(m_value);
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Box b) { m_value = b; return true; }
      if (s is BoundingBox bb) { m_value = new Box(bb); return true; }
      if (s is GeometryBase g) { m_value = new Box(g.GetBoundingBox(true)); return true; }
      return false;
    }
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (typeof(Q) == typeof(Box)) { target = (Q)(object)m_value; return true; }
      if (typeof(Q) == typeof(BoundingBox)) { target = (Q)(object)m_value.BoundingBox; return true; }
      if (typeof(Q) == typeof(Brep)) { target = (Q)(object)Brep.CreateFromBox(m_value); return true; }
      if (typeof(Q) == typeof(Mesh)) { target = (Q)(object)Mesh.CreateFromBox(m_value, 1, 1, 1); return true; }
      if (typeof(Q) == typeof(GH_Brep)) { target = (Q)(object)new GH_Brep(Brep.CreateFromBox(m_value)); return true; }
      if (typeof(Q) == typeof(GH_Mesh)) { target = (Q)(object)new GH_Mesh(Mesh.CreateFromBox(m_value, 1, 1, 1)); return true; }
      return base.CastTo(out target);
    }
  }

  public class GH_Curve : GH_GeometryGooBase<Curve>
  {
    public GH_Curve() { }
    public GH_Curve(Curve curve) : base(curve) { }
    public override string TypeName => "Curve";
    public override string TypeDescription => "A curve";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Curve((Curve)m_value?.Duplicate()) { ReferenceID = ReferenceID };
    public override string ToString() => m_value == null ? "Null Curve" : m_value is LineCurve ? "Line-like Curve" : m_value is PolylineCurve ? "Polyline Curve" : m_value is ArcCurve ? "Arc-like Curve" : m_value is NurbsCurve ? "Nurbs Curve" : "Curve";
    public override bool CastFrom(object source)
    {
      if (base.CastFrom(source)) return true;
      if (!GooConvert.ToCurve(source, out var c)) return false;
      m_value = c; return true;
    }
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (m_value == null) return false;
      if (typeof(Q) == typeof(NurbsCurve)) { target = (Q)(object)m_value.ToNurbsCurve(); return true; }
      if (typeof(Q) == typeof(Line) && m_value.IsLinear()) { target = (Q)(object)new Line(m_value.PointAtStart, m_value.PointAtEnd); return true; }
      if (typeof(Q) == typeof(Polyline) && m_value.TryGetPolyline(out var pl)) { target = (Q)(object)pl; return true; }
      if (typeof(Q) == typeof(Circle) && m_value.TryGetCircle(out var ci)) { target = (Q)(object)ci; return true; }
      if (typeof(Q) == typeof(Arc) && m_value.TryGetArc(out var a)) { target = (Q)(object)a; return true; }
      if (typeof(Q) == typeof(GH_Line) && m_value.IsLinear()) { target = (Q)(object)new GH_Line(new Line(m_value.PointAtStart, m_value.PointAtEnd)); return true; }
      return base.CastTo(out target);
    }
  }

  public class GH_Surface : GH_GeometryGooBase<Brep>
  {
    public GH_Surface() { }
    public GH_Surface(Brep brep) : base(brep) { }
    public GH_Surface(Surface surface) : base(Brep.CreateFromSurface(surface)) { }
    public override string TypeName => "Surface";
    public override string TypeDescription => "A single-face brep";
    public override bool IsValid => base.IsValid && m_value.Faces.Count == 1;
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Surface(m_value?.DuplicateBrep()) { ReferenceID = ReferenceID };
    /// <summary>
    /// Gives "Untrimmed Surface" for any brep it holds, trimmed or not, while Grasshopper's
    /// GH_Surface reports a trimmed face as a trimmed surface.
    /// </summary>
    public override string ToString() => m_value == null ? "Null Surface" : "Untrimmed Surface";
    public override bool CastFrom(object source)
    {
      var s = GooConvert.Unwrap(source);
      if (s is Brep b && b.Faces.Count != 1) return false;
      if (!GooConvert.ToBrep(source, out var brep) || brep.Faces.Count != 1) return false;
      m_value = brep; return true;
    }
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (m_value == null) return false;
      if (typeof(Q) == typeof(Surface) || typeof(Q) == typeof(NurbsSurface)) { target = (Q)(object)m_value.Faces[0].ToNurbsSurface(); return true; }
      if (typeof(Q) == typeof(GH_Brep)) { target = (Q)(object)new GH_Brep(m_value.DuplicateBrep()); return true; }
      if (typeof(Q) == typeof(Mesh)) { var m = new Mesh(); m.Append(Mesh.CreateFromBrep(m_value)); target = (Q)(object)m; return true; }
      return base.CastTo(out target);
    }
  }

  public class GH_Brep : GH_GeometryGooBase<Brep>
  {
    public GH_Brep() { }
    public GH_Brep(Brep brep) : base(brep) { }
    public override string TypeName => "Brep";
    public override string TypeDescription => "A boundary representation";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Brep(m_value?.DuplicateBrep()) { ReferenceID = ReferenceID };
    public override string ToString() => m_value == null ? "Null Brep" : (m_value.IsSolid ? "Closed Brep" : "Open Brep");
    public override bool CastFrom(object source)
    {
      if (!GooConvert.ToBrep(source, out var brep)) return base.CastFrom(source);
      m_value = brep; return true;
    }
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (m_value == null) return false;
      if ((typeof(Q) == typeof(Surface) || typeof(Q) == typeof(NurbsSurface)) && m_value.Faces.Count == 1) { target = (Q)(object)m_value.Faces[0].ToNurbsSurface(); return true; }
      if (typeof(Q) == typeof(GH_Surface) && m_value.Faces.Count == 1) { target = (Q)(object)new GH_Surface(m_value.DuplicateBrep()); return true; }
      if (typeof(Q) == typeof(Mesh)) { var m = new Mesh(); m.Append(Mesh.CreateFromBrep(m_value)); target = (Q)(object)m; return true; }
      if (typeof(Q) == typeof(GH_Mesh)) { var m = new Mesh(); m.Append(Mesh.CreateFromBrep(m_value)); target = (Q)(object)new GH_Mesh(m); return true; }
      return base.CastTo(out target);
    }
  }

  public class GH_Mesh : GH_GeometryGooBase<Mesh>
  {
    public GH_Mesh() { }
    public GH_Mesh(Mesh mesh) : base(mesh) { }
    public override string TypeName => "Mesh";
    public override string TypeDescription => "A polygon mesh";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Mesh(m_value?.DuplicateMesh()) { ReferenceID = ReferenceID };
    public override string ToString() => m_value == null ? "Null Mesh" : "Mesh (V:" + m_value.Vertices.Count + " F:" + m_value.Faces.Count + ")";
    public override bool CastFrom(object source)
    {
      if (base.CastFrom(source)) return true;
      var s = GooConvert.Unwrap(source);
      if (s is Box b) { m_value = Mesh.CreateFromBox(b, 1, 1, 1); return true; }
      if (s is SubD d) { m_value = Mesh.CreateFromSubD(d, 0); return true; }
      if (!GooConvert.ToBrep(s, out var brep)) return false;
      var m = new Mesh(); m.Append(Mesh.CreateFromBrep(brep)); m_value = m; return true;
    }
  }

  /// <summary>Goo for the other geometry classes: held and transformed as plain geometry.</summary>
  public abstract class GH_PlainGeometryGoo<T> : GH_GeometryGooBase<T> where T : GeometryBase
  {
    protected GH_PlainGeometryGoo() { }
    protected GH_PlainGeometryGoo(T value) : base(value) { }
    public override string TypeDescription => "A " + TypeName;
  }

  public class GH_SubD : GH_PlainGeometryGoo<SubD> { public GH_SubD() { } public GH_SubD(SubD v) : base(v) { } public override string TypeName => "SubD"; public override IGH_GeometricGoo DuplicateGeometry() => new GH_SubD((SubD)m_value?.Duplicate()) { ReferenceID = ReferenceID }; }
  public class GH_Extrusion : GH_PlainGeometryGoo<Extrusion>
  {
    public GH_Extrusion() { } public GH_Extrusion(Extrusion v) : base(v) { }
    public override string TypeName => "Extrusion";
    public override IGH_GeometricGoo DuplicateGeometry() => new GH_Extrusion((Extrusion)m_value?.Duplicate()) { ReferenceID = ReferenceID };
    public override bool CastTo<Q>(out Q target)
    {
      target = default;
      if (m_value != null && typeof(Q) == typeof(Brep)) { target = (Q)(object)m_value.ToBrep(); return true; }
      return base.CastTo(out target);
    }
  }
  public class GH_TextDot : GH_PlainGeometryGoo<TextDot> { public GH_TextDot() { } public GH_TextDot(TextDot v) : base(v) { } public override string TypeName => "TextDot"; public override IGH_GeometricGoo DuplicateGeometry() => new GH_TextDot((TextDot)m_value?.Duplicate()) { ReferenceID = ReferenceID }; }
  public class GH_TextEntity : GH_PlainGeometryGoo<TextEntity> { public GH_TextEntity() { } public GH_TextEntity(TextEntity v) : base(v) { } public override string TypeName => "Text"; public override IGH_GeometricGoo DuplicateGeometry() => new GH_TextEntity((TextEntity)m_value?.Duplicate()) { ReferenceID = ReferenceID }; }
  public class GH_Hatch : GH_PlainGeometryGoo<Hatch> { public GH_Hatch() { } public GH_Hatch(Hatch v) : base(v) { } public override string TypeName => "Hatch"; public override IGH_GeometricGoo DuplicateGeometry() => new GH_Hatch((Hatch)m_value?.Duplicate()) { ReferenceID = ReferenceID }; }
  public class GH_LinearDimension : GH_PlainGeometryGoo<LinearDimension> { public GH_LinearDimension() { } public GH_LinearDimension(LinearDimension v) : base(v) { } public override string TypeName => "Linear Dimension"; public override IGH_GeometricGoo DuplicateGeometry() => new GH_LinearDimension((LinearDimension)m_value?.Duplicate()) { ReferenceID = ReferenceID }; }
  public class GH_AngularDimension : GH_PlainGeometryGoo<AngularDimension> { public GH_AngularDimension() { } public GH_AngularDimension(AngularDimension v) : base(v) { } public override string TypeName => "Angular Dimension"; public override IGH_GeometricGoo DuplicateGeometry() => new GH_AngularDimension((AngularDimension)m_value?.Duplicate()) { ReferenceID = ReferenceID }; }
  public class GH_RadialDimension : GH_PlainGeometryGoo<RadialDimension> { public GH_RadialDimension() { } public GH_RadialDimension(RadialDimension v) : base(v) { } public override string TypeName => "Radial Dimension"; public override IGH_GeometricGoo DuplicateGeometry() => new GH_RadialDimension((RadialDimension)m_value?.Duplicate()) { ReferenceID = ReferenceID }; }
  public class GH_OrdinateDimension : GH_PlainGeometryGoo<OrdinateDimension> { public GH_OrdinateDimension() { } public GH_OrdinateDimension(OrdinateDimension v) : base(v) { } public override string TypeName => "Ordinate Dimension"; public override IGH_GeometricGoo DuplicateGeometry() => new GH_OrdinateDimension((OrdinateDimension)m_value?.Duplicate()) { ReferenceID = ReferenceID }; }
  public class GH_Leader : GH_PlainGeometryGoo<Leader> { public GH_Leader() { } public GH_Leader(Leader v) : base(v) { } public override string TypeName => "Leader"; public override IGH_GeometricGoo DuplicateGeometry() => new GH_Leader((Leader)m_value?.Duplicate()) { ReferenceID = ReferenceID }; }
  public class GH_Centermark : GH_PlainGeometryGoo<Centermark> { public GH_Centermark() { } public GH_Centermark(Centermark v) : base(v) { } public override string TypeName => "Centermark"; public override IGH_GeometricGoo DuplicateGeometry() => new GH_Centermark((Centermark)m_value?.Duplicate()) { ReferenceID = ReferenceID }; }

  /// <summary>A group of geometric goo transformed together.</summary>
  public class GH_GeometryGroup : GH_GeometricGoo<List<IGH_GeometricGoo>>
  {
    public GH_GeometryGroup() { m_value = new List<IGH_GeometricGoo>(); }
    public List<IGH_GeometricGoo> Objects => m_value;
    public override bool IsValid => m_value.All(o => o != null && o.IsValid);
    public override string TypeName => "Group";
    public override string TypeDescription => "A group of geometry";
    public override string ToString() => "Group (" + m_value.Count + " objects)";
    public override BoundingBox Boundingbox { get { var b = BoundingBox.Empty; foreach (var o in m_value) b.Union(o.Boundingbox); return b; } }
    public override BoundingBox GetBoundingBox(Transform xform) { var b = BoundingBox.Empty; foreach (var o in m_value) b.Union(o.GetBoundingBox(xform)); return b; }
    public override IGH_GeometricGoo Transform(Transform xform) { var g = new GH_GeometryGroup(); g.m_value.AddRange(m_value.Select(o => o.Transform(xform))); return g; }
    public override IGH_GeometricGoo Morph(SpaceMorph xmorph) { var g = new GH_GeometryGroup(); g.m_value.AddRange(m_value.Select(o => o.Morph(xmorph))); return g; }
    public override IGH_GeometricGoo DuplicateGeometry() { var g = new GH_GeometryGroup(); g.m_value.AddRange(m_value.Select(o => o.DuplicateGeometry())); return g; }
  }
}

namespace Grasshopper.Rhinoceros.Model
{
  /// <summary>A block definition as Rhino 8's Grasshopper model data; the project only names the type.</summary>
  public class ModelInstanceDefinition { }
}
