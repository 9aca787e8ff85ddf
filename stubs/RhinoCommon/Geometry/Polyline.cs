// Stand-in for RhinoCommon's RhinoList/Point3dList/Polyline (Rhino.Collections, Rhino.Geometry): lists of points with plain maths.
using Rhino.Geometry;

namespace Rhino.Collections
{
  /// <summary>
  /// This stub derives from List&lt;T&gt;, so every List&lt;T&gt; member works on it; RhinoCommon's
  /// RhinoList&lt;T&gt; is its own IList&lt;T&gt; collection and is not a List&lt;T&gt;.
  /// </summary>
  [Serializable]
  public class RhinoList<T> : List<T>
  {
    public RhinoList() { }
    public RhinoList(int capacity) : base(capacity) { }
    public RhinoList(IEnumerable<T> collection) : base(collection) { }
  }

  [Serializable]
  public class Point3dList : RhinoList<Point3d>
  {
    public Point3dList() { }
    public Point3dList(int capacity) : base(capacity) { }
    public Point3dList(IEnumerable<Point3d> collection) : base(collection) { }
    public BoundingBox BoundingBox => new BoundingBox(this);
    public void Transform(Transform xform) { for (int i = 0; i < Count; i++) this[i] = xform * this[i]; }
  }
}

namespace Rhino.Geometry
{
  [Serializable]
  public class Polyline : Rhino.Collections.Point3dList
  {
    public Polyline() { }
    public Polyline(int capacity) : base(capacity) { }
    public Polyline(IEnumerable<Point3d> collection) : base(collection) { }
    public bool IsClosed => Count >= 4 && this[0].DistanceTo(this[Count - 1]) <= RhinoMath.ZeroTolerance;
    public int SegmentCount => System.Math.Max(0, Count - 1);
    public double Length { get { double l = 0; for (int i = 1; i < Count; i++) l += this[i - 1].DistanceTo(this[i]); return l; } }
    public Line SegmentAt(int index) => new Line(this[index], this[index + 1]);
    public Point3d PointAt(double t)
    {
      if (Count == 0) return Point3d.Unset;
      int i = (int)System.Math.Floor(t);
      if (i < 0) return this[0];
      if (i >= SegmentCount) return this[Count - 1];
      return SegmentAt(i).PointAt(t - i);
    }
    public Polyline Duplicate() => new Polyline(this);
    public PolylineCurve ToPolylineCurve() => new PolylineCurve(this);
    public NurbsCurve ToNurbsCurve() => ToPolylineCurve().ToNurbsCurve();
  }
}
