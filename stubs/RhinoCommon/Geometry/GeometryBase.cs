// Stand-in for RhinoCommon's CommonObject/GeometryBase (Rhino.Runtime, Rhino.Geometry) and ArchivableDictionary:
// geometry carries its user strings and user dictionary; bounding boxes and transforms come from each type's data.
using System.Collections.Specialized;
using Rhino.Collections;
using Rhino.DocObjects;

namespace Rhino.Runtime
{
  [Serializable]
  public abstract class CommonObject : IDisposable
  {
    ArchivableDictionary m_dictionary;
    public ArchivableDictionary UserDictionary => m_dictionary ??= new ArchivableDictionary();
    /// <summary>
    /// Always true in this stub. In RhinoCommon, validity is checked on the underlying native
    /// object, so invalid geometry can report false.
    /// </summary>
    public virtual bool IsValid => true;
    public bool Disposed { get; private set; }
    /// <summary>
    /// Only sets the flag here. RhinoCommon's Dispose also frees the native object, after which the
    /// geometry can no longer be used.
    /// </summary>
    public void Dispose() { Disposed = true; }
    internal void CopyUserDataFrom(CommonObject other) { if (other.m_dictionary != null) m_dictionary = other.m_dictionary.Clone(); }
  }
}

namespace Rhino.Collections
{
  /// <summary>A string-keyed dictionary of plain values, as Rhino keeps on objects and documents.</summary>
  [Serializable]
  public class ArchivableDictionary : IDictionary<string, object>
  {
    readonly Dictionary<string, object> m_items = new Dictionary<string, object>();
    public ArchivableDictionary() { }
    public ArchivableDictionary(int version, string name) { Version = version; Name = name; }
    public int Version { get; set; }
    public string Name { get; set; }
    public object this[string key] { get => m_items[key]; set => m_items[key] = value; }
    public ICollection<string> Keys => m_items.Keys;
    public ICollection<object> Values => m_items.Values;
    public int Count => m_items.Count;
    public bool IsReadOnly => false;
    public bool Set(string key, object value) { m_items[key] = value; return true; }
    public bool Set(string key, string value) => Set(key, (object)value);
    public bool Set(string key, int value) => Set(key, (object)value);
    public bool Set(string key, double value) => Set(key, (object)value);
    public bool Set(string key, bool value) => Set(key, (object)value);
    public bool Set(string key, Guid value) => Set(key, (object)value);
    public bool Set(string key, ArchivableDictionary value) => Set(key, (object)value);
    public bool TryGetString(string key, out string value) { var ok = m_items.TryGetValue(key, out var v) && v is string; value = ok ? (string)v : null; return ok; }
    public bool TryGetDouble(string key, out double value) { var ok = m_items.TryGetValue(key, out var v) && v is double; value = ok ? (double)v : 0; return ok; }
    public ArchivableDictionary Clone()
    {
      var d = new ArchivableDictionary(Version, Name);
      foreach (var kv in m_items) d.m_items[kv.Key] = kv.Value is ArchivableDictionary a ? a.Clone() : kv.Value;
      return d;
    }
    public void Add(string key, object value) => m_items.Add(key, value);
    public bool ContainsKey(string key) => m_items.ContainsKey(key);
    public bool Remove(string key) => m_items.Remove(key);
    public bool TryGetValue(string key, out object value) => m_items.TryGetValue(key, out value);
    public void Add(KeyValuePair<string, object> item) => m_items.Add(item.Key, item.Value);
    public void Clear() => m_items.Clear();
    public bool Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)m_items).Contains(item);
    public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)m_items).CopyTo(array, arrayIndex);
    public bool Remove(KeyValuePair<string, object> item) => m_items.Remove(item.Key);
    public bool AddContentsFrom(ArchivableDictionary source) { foreach (var kv in source) m_items[kv.Key] = kv.Value is ArchivableDictionary a ? a.Clone() : kv.Value; return true; }
    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => m_items.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }
}

namespace Rhino.Geometry
{
  [Serializable]
  public abstract class GeometryBase : Runtime.CommonObject
  {
    readonly Dictionary<string, string> m_userStrings = new Dictionary<string, string>();
    public abstract ObjectType ObjectType { get; }
    public bool HasBrepForm => this is Brep || this is Surface;
    /// <summary>
    /// Types that don't override this get an unset box in this stub, whereas RhinoCommon computes a
    /// box for every geometry type.
    /// </summary>
    public virtual BoundingBox GetBoundingBox(bool accurate) => BoundingBox.Unset;
    public BoundingBox GetBoundingBox(Transform xform) { var d = Duplicate(); d.Transform(xform); return d.GetBoundingBox(true); }
    public BoundingBox GetBoundingBox(Plane plane) => GetBoundingBox(Geometry.Transform.ChangeBasis(Plane.WorldXY, plane));
    /// <summary>The box aligned with the plane: in plane coordinates, and as a world-space box.</summary>
    public BoundingBox GetBoundingBox(Plane plane, out Box worldBox) { var b = GetBoundingBox(plane); worldBox = new Box(plane, b); return b; }
    public abstract bool Transform(Transform xform);
    public bool Translate(Vector3d translationVector) => Transform(Geometry.Transform.Translation(translationVector));
    public GeometryBase Duplicate() { var d = DuplicateGeometry(); d.CopyUserDataFrom(this); foreach (var kv in m_userStrings) d.m_userStrings[kv.Key] = kv.Value; return d; }
    protected abstract GeometryBase DuplicateGeometry();
    public bool SetUserString(string key, string value) { if (value == null) m_userStrings.Remove(key); else m_userStrings[key] = value; return true; }
    public NameValueCollection GetUserStrings() { var c = new NameValueCollection(); foreach (var kv in m_userStrings) c.Add(kv.Key, kv.Value); return c; }
  }

  /// <summary>A point object.</summary>
  [Serializable]
  public class Point : GeometryBase
  {
    public Point(Point3d location) { Location = location; }
    public Point3d Location { get; set; }
    public override ObjectType ObjectType => ObjectType.Point;
    public override bool IsValid => Location.IsValid;
    public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Location, Location);
    public override bool Transform(Transform xform) { Location = xform * Location; return true; }
    protected override GeometryBase DuplicateGeometry() => new Point(Location);
  }

  [Serializable]
  public class PointCloudItem
  {
    public Point3d Location { get; set; }
    public Vector3d Normal { get; set; }
    public System.Drawing.Color Color { get; set; }
  }

  [Serializable]
  public class PointCloud : GeometryBase, IEnumerable<PointCloudItem>
  {
    readonly List<PointCloudItem> m_items = new List<PointCloudItem>();
    public PointCloud() { }
    public Point3d[] GetPoints() => m_items.Select(i => i.Location).ToArray();
    public override ObjectType ObjectType => ObjectType.PointSet;
    public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(GetPoints());
    public override bool Transform(Transform xform) { foreach (var i in m_items) { i.Location = xform * i.Location; i.Normal = xform * i.Normal; } return true; }
    protected override GeometryBase DuplicateGeometry() { var c = new PointCloud(); foreach (var i in m_items) c.m_items.Add(new PointCloudItem { Location = i.Location, Normal = i.Normal, Color = i.Color }); return c; }
    public IEnumerator<PointCloudItem> GetEnumerator() => m_items.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }
}

namespace Rhino.Geometry
{
  /// <summary>A deformation of space: moves every point of a geometry's definition (control points, vertices).</summary>
  public abstract class SpaceMorph
  {
    public abstract Point3d MorphPoint(Point3d point);
    /// <summary>
    /// This stub moves only points, meshes, NURBS curves, NURBS surfaces and B-reps. A B-rep is
    /// moved through the underlying surface of each face, leaving its edges and trims as they were.
    /// Anything else is left untouched and gives false, unlike RhinoCommon, which also morphs
    /// further types such as point clouds.
    /// </summary>
    public bool Morph(GeometryBase geometry)
    {
      switch (geometry)
      {
        case Point p: p.Location = MorphPoint(p.Location); return true;
        case Mesh m: for (int i = 0; i < m.Vertices.Count; i++) m.Vertices.SetVertex(i, MorphPoint(m.Vertices.Point3dAt(i))); m.Normals.ComputeNormals(); return true;
        case NurbsCurve c: for (int i = 0; i < c.Points.Count; i++) c.Points.SetPoint(i, MorphPoint(c.Points[i].Location), c.Points[i].Weight); return true;
        case NurbsSurface s:
          for (int i = 0; i < s.Points.CountU; i++) for (int j = 0; j < s.Points.CountV; j++) { var cp = s.Points.GetControlPoint(i, j); s.Points.SetPoint(i, j, MorphPoint(cp.Location), cp.Weight); }
          return true;
        case Brep b: foreach (var f in b.Faces) Morph(f.UnderlyingSurface); return true;
        default: return false;
      }
    }
  }
}

namespace Rhino.Geometry
{
  /// <summary>A block definition as geometry (Grasshopper's block references hold one): its name and description.</summary>
  public class InstanceDefinitionGeometry : Runtime.CommonObject
  {
    public string Name { get; set; }
    public string Description { get; set; }
  }
}
