// Stand-in for RhinoCommon's text, dot, dimension, hatch and revolved-surface types (Rhino.Geometry): plain data
// with their placement; text layout and dimension rendering are not here.
using Rhino.DocObjects;

namespace Rhino.Geometry
{
  [Serializable]
  public class TextDot : GeometryBase
  {
    public TextDot(string text, Point3d location) { Text = text; Point = location; }
    public Point3d Point { get; set; }
    public string Text { get; set; }
    public string SecondaryText { get; set; }
    public int FontHeight { get; set; } = 14;
    public string FontFace { get; set; } = "Arial";
    public override ObjectType ObjectType => ObjectType.TextDot;
    public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Point, Point);
    public override bool Transform(Transform xform) { Point = xform * Point; return true; }
    protected override GeometryBase DuplicateGeometry() => new TextDot(Text, Point) { SecondaryText = SecondaryText, FontHeight = FontHeight, FontFace = FontFace };
  }

  /// <summary>Common part of texts and dimensions: a plane and the text shown.</summary>
  [Serializable]
  public abstract class AnnotationBase : GeometryBase
  {
    public Plane Plane { get; set; } = Plane.WorldXY;
    public string PlainText { get; set; }
    public double TextHeight { get; set; } = 1.0;
    public override ObjectType ObjectType => ObjectType.Annotation;
    public override bool Transform(Transform xform) { var p = Plane; p.Transform(xform); Plane = p; return true; }
    protected abstract IEnumerable<Point3d> Points();
    public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Points());
    protected T CopyTo<T>(T other) where T : AnnotationBase { other.Plane = Plane; other.PlainText = PlainText; other.TextHeight = TextHeight; return other; }
  }

  [Serializable]
  public class TextEntity : AnnotationBase
  {
    /// <summary>
    /// The bounding box here is only the plane's origin; in Rhino a text's box covers its laid-out
    /// glyphs.
    /// </summary>
    protected override IEnumerable<Point3d> Points() { yield return Plane.Origin; }
    protected override GeometryBase DuplicateGeometry() => CopyTo(new TextEntity());
  }

  /// <summary>A dimension as its defining points in its plane's coordinates.</summary>
  [Serializable]
  public abstract class Dimension : AnnotationBase
  {
    internal Point2d[] DefPoints = new Point2d[0];
    protected override IEnumerable<Point3d> Points() { var p = Plane; return DefPoints.Select(d => p.PointAt(d.X, d.Y)); }
    protected T CopyDim<T>(T other) where T : Dimension { CopyTo(other); other.DefPoints = (Point2d[])DefPoints.Clone(); return other; }
  }

  [Serializable]
  public class LinearDimension : Dimension
  {
    protected override GeometryBase DuplicateGeometry() => CopyDim(new LinearDimension());
  }

  [Serializable]
  public class AngularDimension : Dimension
  {
    protected override GeometryBase DuplicateGeometry() => CopyDim(new AngularDimension());
  }

  [Serializable]
  public class RadialDimension : Dimension
  {
    protected override GeometryBase DuplicateGeometry() => CopyDim(new RadialDimension());
  }

  [Serializable]
  public class OrdinateDimension : Dimension
  {
    protected override GeometryBase DuplicateGeometry() => CopyDim(new OrdinateDimension());
  }

  [Serializable]
  public class Leader : Dimension
  {
    protected override GeometryBase DuplicateGeometry() => CopyDim(new Leader());
  }

  [Serializable]
  public class Centermark : Dimension
  {
    protected override GeometryBase DuplicateGeometry() => CopyDim(new Centermark());
  }


  /// <summary>A hatch as its boundary curves and pattern; fills are not computed.</summary>
  [Serializable]
  public class Hatch : GeometryBase
  {
    public List<Curve> Boundaries { get; } = new List<Curve>();
    public int PatternIndex { get; set; }
    public double PatternRotation { get; set; }
    public double PatternScale { get; set; } = 1.0;
    public override ObjectType ObjectType => ObjectType.Hatch;
    public override BoundingBox GetBoundingBox(bool accurate) { var b = BoundingBox.Unset; foreach (var c in Boundaries) b.Union(c.GetBoundingBox(accurate)); return b; }
    public override bool Transform(Transform xform) { foreach (var c in Boundaries) c.Transform(xform); return true; }
    protected override GeometryBase DuplicateGeometry() { var h = new Hatch { PatternIndex = PatternIndex, PatternRotation = PatternRotation, PatternScale = PatternScale }; h.Boundaries.AddRange(Boundaries.Select(c => c.DuplicateCurve())); return h; }
  }

  /// <summary>A surface of revolution, kept as its NURBS form.</summary>
  [Serializable]
  public class RevSurface : NurbsSurface
  {
    RevSurface(NurbsSurface s) : base(s.Dimension, s.IsRational, s.OrderU, s.OrderV, s.Points.CountU, s.Points.CountV)
    {
      for (int i = 0; i < s.Points.CountU; i++) for (int j = 0; j < s.Points.CountV; j++) Points.SetControlPoint(i, j, s.Points.GetControlPoint(i, j));
      for (int i = 0; i < s.KnotsU.Count; i++) KnotsU[i] = s.KnotsU[i];
      for (int i = 0; i < s.KnotsV.Count; i++) KnotsV[i] = s.KnotsV[i];
    }
  }
}
