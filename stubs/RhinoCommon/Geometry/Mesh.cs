// Stand-in for RhinoCommon's Mesh (Rhino.Geometry): vertex, face, normal, colour and texture-coordinate lists with
// the operations the project calls. Meshing B-reps grids each untrimmed face; reduction and patching of arbitrary
// boundaries are Rhino's kernel and are not here (Reduce answers false).
using System.Drawing;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
  [Serializable]
  public struct MeshFace : IEquatable<MeshFace>
  {
    public int A, B, C, D;
    public MeshFace(int a, int b, int c) { A = a; B = b; C = c; D = c; }
    public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
    public bool IsTriangle => C == D;
    public bool IsQuad => C != D;
    public bool IsValid() => A >= 0 && B >= 0 && C >= 0 && D >= 0 && A != B && B != C && A != C && (IsTriangle || (D != A && D != B));
    public bool IsValid(int vertexCount) => IsValid() && A < vertexCount && B < vertexCount && C < vertexCount && D < vertexCount;
    public bool Equals(MeshFace other) => A == other.A && B == other.B && C == other.C && D == other.D;
    public override bool Equals(object obj) => obj is MeshFace f && Equals(f);
    public override int GetHashCode() => A ^ (B << 8) ^ (C << 16) ^ (D << 24);
    public override string ToString() => IsTriangle ? $"T({A}, {B}, {C})" : $"Q({A}, {B}, {C}, {D})";
  }

  [Serializable]
  public partial class Mesh : GeometryBase
  {
    public Mesh()
    {
      Vertices = new MeshVertexList(this); Faces = new MeshFaceList(this); Normals = new MeshVertexNormalList(this);
      FaceNormals = new MeshFaceNormalList(this); VertexColors = new MeshVertexColorList(); TextureCoordinates = new MeshTextureCoordinateList { Owner = this };
    }
    public override ObjectType ObjectType => ObjectType.Mesh;
    public MeshVertexList Vertices { get; }
    public MeshFaceList Faces { get; }
    public MeshVertexNormalList Normals { get; }
    public MeshFaceNormalList FaceNormals { get; }
    public MeshVertexColorList VertexColors { get; }
    public MeshTextureCoordinateList TextureCoordinates { get; }
    public override bool IsValid => Vertices.Count > 0 && Faces.Count > 0 && Faces.All(f => f.IsValid(Vertices.Count));
    public bool IsClosed
    {
      get
      {
        // every edge (by welded vertex position) is shared by exactly two faces
        var edges = new Dictionary<(Point3f, Point3f), int>();
        foreach (var f in Faces)
        {
          var idx = f.IsTriangle ? new[] { f.A, f.B, f.C } : new[] { f.A, f.B, f.C, f.D };
          for (int i = 0; i < idx.Length; i++)
          {
            Point3f p = Vertices[idx[i]], q = Vertices[idx[(i + 1) % idx.Length]];
            var key = Compare(p, q) < 0 ? (p, q) : (q, p);
            edges[key] = edges.TryGetValue(key, out var n) ? n + 1 : 1;
          }
        }
        return edges.Count > 0 && edges.Values.All(n => n == 2);
      }
    }
    static int Compare(Point3f a, Point3f b) => a.X != b.X ? a.X.CompareTo(b.X) : a.Y != b.Y ? a.Y.CompareTo(b.Y) : a.Z.CompareTo(b.Z);

    public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Vertices.ToPoint3dArray());
    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < Vertices.Count; i++) Vertices.SetVertex(i, xform * Vertices.Point3dAt(i));
      if (Normals.Count > 0)
      {
        // normals go through the inverse transpose
        var nx = xform.TryGetInverse(out var inv) ? inv.Transpose() : xform;
        for (int i = 0; i < Normals.Count; i++) { var n = nx * new Vector3d(Normals[i]); n.Unitize(); Normals[i] = (Vector3f)n; }
      }
      if (FaceNormals.Count > 0) FaceNormals.ComputeFaceNormals();
      return true;
    }
    public Mesh DuplicateMesh() => (Mesh)Duplicate();
    protected override GeometryBase DuplicateGeometry() { var m = new Mesh(); m.Append(this); return m; }

    public void Append(Mesh other)
    {
      if (other == null) return;
      int offset = Vertices.Count;
      bool hadNormals = Normals.Count == Vertices.Count, hadColors = VertexColors.Count == Vertices.Count, hadUv = TextureCoordinates.Count == Vertices.Count;
      bool empty = offset == 0;
      foreach (var v in other.Vertices.ToPoint3dArray()) Vertices.Add(v);
      foreach (var f in other.Faces) Faces.AddFace(f.IsTriangle ? new MeshFace(f.A + offset, f.B + offset, f.C + offset) : new MeshFace(f.A + offset, f.B + offset, f.C + offset, f.D + offset));
      if ((empty || hadNormals) && other.Normals.Count == other.Vertices.Count) foreach (var n in other.Normals) Normals.Add(n);
      else if (Normals.Count > 0) { Normals.Clear(); Normals.ComputeNormals(); }
      if ((empty || hadColors) && other.VertexColors.Count == other.Vertices.Count) foreach (var c in other.VertexColors) VertexColors.Add(c);
      else if (VertexColors.Count > 0 && VertexColors.Count != Vertices.Count) VertexColors.Clear();
      if ((empty || hadUv) && other.TextureCoordinates.Count == other.Vertices.Count) foreach (var t in other.TextureCoordinates) TextureCoordinates.Add(t);
      else if (TextureCoordinates.Count > 0 && TextureCoordinates.Count != Vertices.Count) TextureCoordinates.Clear();
      if (other.FaceNormals.Count > 0 || FaceNormals.Count > 0) FaceNormals.ComputeFaceNormals();
    }
    public void Append(IEnumerable<Mesh> meshes) { foreach (var m in meshes) Append(m); }

    public bool Compact()
    {
      // drop invalid faces and vertices no face uses
      var keep = Faces.Where(f => f.IsValid(Vertices.Count)).ToList();
      var used = new SortedSet<int>(keep.SelectMany(f => new[] { f.A, f.B, f.C, f.D }));
      var map = new Dictionary<int, int>(); foreach (var i in used) map[i] = map.Count;
      var verts = used.Select(i => Vertices.Point3dAt(i)).ToList();
      var normals = Normals.Count == Vertices.Count ? used.Select(i => Normals[i]).ToList() : null;
      var colors = VertexColors.Count == Vertices.Count ? used.Select(i => VertexColors[i]).ToList() : null;
      var uvs = TextureCoordinates.Count == Vertices.Count ? used.Select(i => TextureCoordinates[i]).ToList() : null;
      Vertices.Clear(); Faces.Clear(); Normals.Clear(); VertexColors.Clear(); TextureCoordinates.Clear();
      foreach (var v in verts) Vertices.Add(v);
      foreach (var f in keep) Faces.AddFace(new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D]));
      normals?.ForEach(n => Normals.Add(n)); colors?.ForEach(c => VertexColors.Add(c)); uvs?.ForEach(t => TextureCoordinates.Add(t));
      if (FaceNormals.Count > 0) FaceNormals.ComputeFaceNormals();
      return true;
    }

    public bool RebuildNormals() { FaceNormals.ComputeFaceNormals(); Normals.Clear(); return Normals.ComputeNormals(); }
    /// <summary>Vertices grouped by location (the mesh's topology), kept until the vertices or faces change.</summary>
    public MeshTopologyVertexList TopologyVertices => m_topology != null && m_topology.Version == Version ? m_topology : m_topology = new MeshTopologyVertexList(this);
    [NonSerialized] MeshTopologyVertexList m_topology;
    /// <summary>Counts the changes of the vertex and face lists.</summary>
    internal int Version;

    /// <summary>Gives every face its own copy of a vertex whose adjacent faces' normals differ by more than the angle.</summary>
    public bool Unweld(double angleToleranceRadians, bool modifyNormals)
    {
      var faceNormals = Faces.Select(f => MeshVertexNormalList.FaceNormal(this, f, true)).ToList();
      int originalCount = Vertices.Count;
      for (int v = 0; v < originalCount; v++)
      {
        var incident = Enumerable.Range(0, Faces.Count).Where(i => FaceUses(Faces[i], v)).ToList();
        var groups = new List<(Vector3d normal, List<int> faces)>();
        foreach (var fi in incident)
        {
          var g = groups.FindIndex(x => Vector3d.VectorAngle(x.normal, faceNormals[fi]) <= angleToleranceRadians);
          if (g < 0) groups.Add((faceNormals[fi], new List<int> { fi })); else groups[g].faces.Add(fi);
        }
        foreach (var g in groups.Skip(1))
        {
          int copy = CopyVertex(v);
          foreach (var fi in g.faces) Faces[fi] = Replace(Faces[fi], v, copy);
        }
      }
      if (modifyNormals) RebuildNormals();
      return true;
    }
    static bool FaceUses(MeshFace f, int v) => f.A == v || f.B == v || f.C == v || f.D == v;
    static MeshFace Replace(MeshFace f, int v, int w) => new MeshFace(f.A == v ? w : f.A, f.B == v ? w : f.B, f.C == v ? w : f.C, f.D == v ? w : f.D);
    int CopyVertex(int v)
    {
      int n = Vertices.Count;
      if (Normals.Count == n) Normals.Add(Normals[v]);
      if (VertexColors.Count == n) VertexColors.Add(VertexColors[v]);
      if (TextureCoordinates.Count == n) TextureCoordinates.Add(TextureCoordinates[v]);
      return Vertices.Add(Vertices.Point3dAt(v));
    }
    /// <summary>Splits into the pieces whose faces share edges (by vertex index): unwelded edges separate pieces.</summary>
    public Mesh[] ExplodeAtUnweldedEdges()
    {
      var parent = Enumerable.Range(0, Faces.Count).ToArray();
      int Find(int i) { while (parent[i] != i) i = parent[i] = parent[parent[i]]; return i; }
      var edgeOwner = new Dictionary<(int, int), int>();
      for (int fi = 0; fi < Faces.Count; fi++)
      {
        var f = Faces[fi]; var idx = f.IsTriangle ? new[] { f.A, f.B, f.C } : new[] { f.A, f.B, f.C, f.D };
        for (int k = 0; k < idx.Length; k++)
        {
          int a = idx[k], b = idx[(k + 1) % idx.Length]; var key = a < b ? (a, b) : (b, a);
          if (edgeOwner.TryGetValue(key, out var other)) parent[Find(fi)] = Find(other); else edgeOwner[key] = fi;
        }
      }
      return Enumerable.Range(0, Faces.Count).GroupBy(Find).Select(g => SubMesh(g)).ToArray();
    }
    /// <summary>A new mesh of the given faces with their vertex data.</summary>
    internal Mesh SubMesh(IEnumerable<int> faceIndices)
    {
      var m = new Mesh(); var map = new Dictionary<int, int>();
      int V(int i)
      {
        if (map.TryGetValue(i, out var j)) return j;
        j = m.Vertices.Add(Vertices.Point3dAt(i)); map[i] = j;
        if (Normals.Count == Vertices.Count) m.Normals.Add(Normals[i]);
        if (VertexColors.Count == Vertices.Count) m.VertexColors.Add(VertexColors[i]);
        if (TextureCoordinates.Count == Vertices.Count) m.TextureCoordinates.Add(TextureCoordinates[i]);
        return j;
      }
      foreach (var fi in faceIndices) { var f = Faces[fi]; m.Faces.AddFace(f.IsTriangle ? new MeshFace(V(f.A), V(f.B), V(f.C)) : new MeshFace(V(f.A), V(f.B), V(f.C), V(f.D))); }
      if (FaceNormals.Count == Faces.Count) m.FaceNormals.ComputeFaceNormals();
      return m;
    }
    /// <summary>Mesh reduction is Rhino's kernel: not available in this stand-in.</summary>
    public bool Reduce(int desiredPolygonCount, bool allowDistortion, int accuracy, bool normalizeSize) => false;

    /// <summary>Splits into the pieces that share no vertex index.</summary>
    public Mesh[] SplitDisjointPieces()
    {
      var parent = Enumerable.Range(0, Vertices.Count).ToArray();
      int Find(int i) { while (parent[i] != i) i = parent[i] = parent[parent[i]]; return i; }
      foreach (var f in Faces) { var r = Find(f.A); foreach (var v in new[] { f.B, f.C, f.D }) parent[Find(v)] = r; }
      return Enumerable.Range(0, Faces.Count).GroupBy(fi => Find(Faces[fi].A)).Select(SubMesh).ToArray();
    }

    /// <summary>A grid of quads over a surface's domain, with normals and normalised texture coordinates.</summary>
    internal static Mesh FromSurface(Surface s, int nu, int nv)
    {
      var m = new Mesh(); Interval du = s.Domain(0), dv = s.Domain(1);
      for (int j = 0; j <= nv; j++)
        for (int i = 0; i <= nu; i++)
        {
          double u = du.ParameterAt((double)i / nu), v = dv.ParameterAt((double)j / nv);
          m.Vertices.Add(s.PointAt(u, v));
          m.TextureCoordinates.Add((double)i / nu, (double)j / nv);
        }
      for (int j = 0; j < nv; j++)
        for (int i = 0; i < nu; i++)
        {
          int a = j * (nu + 1) + i;
          m.Faces.AddFace(a, a + 1, a + nu + 2, a + nu + 1);
        }
      m.Normals.ComputeNormals();
      return m;
    }
    public static Mesh CreateFromSurface(Surface surface) => CreateFromSurface(surface, MeshingParameters.Default);
    public static Mesh CreateFromSurface(Surface surface, MeshingParameters parameters)
    {
      if (surface == null) return null;
      // Only GridMinCount from the parameters is read here, with 16 as the fallback when none are
      // given, so every non-planar surface becomes an n by n grid of quads. Rhino's
      // Mesh.CreateFromSurface also applies the other meshing settings, such as tolerance and edge
      // length, which this stub ignores.
      var nurbs = surface.ToNurbsSurface(); int n = System.Math.Max(1, parameters?.GridMinCount ?? 16);
      bool planar = nurbs.OrderU == 2 && nurbs.OrderV == 2 && nurbs.Points.CountU == 2 && nurbs.Points.CountV == 2;
      return planar ? FromSurface(surface, 1, 1) : FromSurface(surface, n, n);
    }
    /// <summary>Meshes each (untrimmed) face of the B-rep on a grid; one mesh per face, as Rhino returns them.</summary>
    public static Mesh[] CreateFromBrep(Brep brep) => CreateFromBrep(brep, MeshingParameters.Default);
    /// <summary>
    /// Each face is gridded over its whole underlying surface, so trims are ignored and holes or
    /// trimmed-away regions still get faces. Rhino's Mesh.CreateFromBrep meshes only the trimmed
    /// region of each face.
    /// </summary>
    public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters) =>
      brep?.Faces.Select(f => CreateFromSurface(f, meshingParameters)).ToArray();
    public static Mesh CreateFromBox(Box box, int xCount, int yCount, int zCount) => CreateFromBox(box.GetCorners(), xCount, yCount, zCount);
    public static Mesh CreateFromBox(IEnumerable<Point3d> corners, int xCount, int yCount, int zCount)
    {
      var b = Brep.CreateFromBox(corners); if (b == null) return null;
      var counts = new[] { (xCount, yCount), (xCount, yCount), (xCount, zCount), (yCount, zCount), (xCount, zCount), (yCount, zCount) };
      var m = new Mesh();
      for (int i = 0; i < 6; i++) m.Append(FromSurface(b.Faces[i], System.Math.Max(1, counts[i].Item1), System.Math.Max(1, counts[i].Item2)));
      return m;
    }
    /// <summary>Subdivision is Rhino's kernel: the SubD's control net is returned as it stands.</summary>
    public static Mesh CreateFromSubD(SubD subd, int displayDensity) => subd?.ControlNet.DuplicateMesh();
  }
}

namespace Rhino.Geometry.Collections
{
  [Serializable]
  public class MeshVertexList : IEnumerable<Point3f>
  {
    readonly Mesh m_mesh; readonly List<Point3d> m_points = new List<Point3d>();
    internal MeshVertexList(Mesh mesh) { m_mesh = mesh; }
    /// <summary>Removes the vertices no face uses; returns how many.</summary>
    public int CullUnused()
    {
      var used = new HashSet<int>(m_mesh.Faces.SelectMany(f => new[] { f.A, f.B, f.C, f.D }));
      var n = m_points.Count - Enumerable.Range(0, m_points.Count).Count(used.Contains);
      if (n > 0) m_mesh.Compact();
      return n;
    }
    public int Count { get => m_points.Count; set { m_mesh.Version++; while (m_points.Count > value) m_points.RemoveAt(m_points.Count - 1); while (m_points.Count < value) m_points.Add(Point3d.Origin); } }
    /// <summary>
    /// The flag is only stored and has no effect. Vertices are always held as double-precision
    /// points and returned to full precision by Point3dAt. In Rhino, this property switches the
    /// vertex list between single and double precision storage.
    /// </summary>
    public bool UseDoublePrecisionVertices { get; set; }
    public Point3f this[int index] { get => (Point3f)m_points[index]; set { m_mesh.Version++; m_points[index] = value; } }
    public Point3d Point3dAt(int index) => m_points[index];
    public int Add(Point3f vertex) => Add(new Point3d(vertex));
    public int Add(Point3d vertex) { m_mesh.Version++; m_points.Add(vertex); return m_points.Count - 1; }
    public bool SetVertex(int index, Point3d vertex) { m_mesh.Version++; if (index == m_points.Count) m_points.Add(vertex); else m_points[index] = vertex; return true; }
    public void Clear() { m_mesh.Version++; m_points.Clear(); }
    public Point3d[] ToPoint3dArray() => m_points.ToArray();
    public float[] ToFloatArray() => m_points.SelectMany(p => new[] { (float)p.X, (float)p.Y, (float)p.Z }).ToArray();
    public IEnumerator<Point3f> GetEnumerator() => m_points.Select(p => (Point3f)p).GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }

  [Serializable]
  public class MeshFaceList : IEnumerable<MeshFace>
  {
    readonly Mesh m_mesh; readonly List<MeshFace> m_faces = new List<MeshFace>();
    internal MeshFaceList(Mesh mesh) { m_mesh = mesh; }
    /// <summary>Removes the faces from this mesh and returns them as a new mesh.</summary>
    public Mesh ExtractFaces(IEnumerable<int> faceIndices)
    {
      var set = new SortedSet<int>(faceIndices.Where(i => i >= 0 && i < m_faces.Count));
      var extracted = m_mesh.SubMesh(set);
      DeleteFaces(set);
      if (m_mesh.FaceNormals.Count > 0) m_mesh.FaceNormals.ComputeFaceNormals();
      return extracted;
    }
    /// <summary>Removes faces that use a vertex twice or an index out of range; returns how many.</summary>
    public int CullDegenerateFaces()
    {
      var n = m_faces.Count;
      m_mesh.Version++; m_faces.RemoveAll(f => !f.IsValid(m_mesh.Vertices.Count));
      if (n != m_faces.Count && m_mesh.FaceNormals.Count > 0) m_mesh.FaceNormals.ComputeFaceNormals();
      return n - m_faces.Count;
    }
    public int Count { get => m_faces.Count; set { m_mesh.Version++; while (m_faces.Count > value) m_faces.RemoveAt(m_faces.Count - 1); } }
    public MeshFace this[int index] { get => m_faces[index]; set { m_mesh.Version++; m_faces[index] = value; } }
    public int AddFace(MeshFace face) { m_mesh.Version++; m_faces.Add(face); return m_faces.Count - 1; }
    public int AddFace(int a, int b, int c) => AddFace(new MeshFace(a, b, c));
    public int AddFace(int a, int b, int c, int d) => AddFace(new MeshFace(a, b, c, d));
    public void Clear() { m_mesh.Version++; m_faces.Clear(); }
    public int DeleteFaces(IEnumerable<int> faceIndexes) { m_mesh.Version++; var del = new HashSet<int>(faceIndexes); var n = m_faces.Count; var kept = m_faces.Where((f, i) => !del.Contains(i)).ToList(); m_faces.Clear(); m_faces.AddRange(kept); return n - kept.Count; }
    public int[] ToIntArray(bool asTriangles)
    {
      var r = new List<int>();
      foreach (var f in m_faces)
      {
        if (!asTriangles) { r.AddRange(new[] { f.A, f.B, f.C, f.D }); continue; }
        r.AddRange(new[] { f.A, f.B, f.C });
        if (f.IsQuad) r.AddRange(new[] { f.A, f.C, f.D });
      }
      return r.ToArray();
    }
    public IEnumerator<MeshFace> GetEnumerator() => m_faces.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }

  [Serializable]
  public class MeshVertexNormalList : IEnumerable<Vector3f>
  {
    readonly Mesh m_mesh; readonly List<Vector3f> m_normals = new List<Vector3f>();
    internal MeshVertexNormalList(Mesh mesh) { m_mesh = mesh; }
    public int Count { get => m_normals.Count; set { while (m_normals.Count > value) m_normals.RemoveAt(m_normals.Count - 1); while (m_normals.Count < value) m_normals.Add(Vector3f.Zero); } }
    public Vector3f this[int index] { get => m_normals[index]; set => m_normals[index] = value; }
    public int Add(Vector3f normal) { m_normals.Add(normal); return m_normals.Count - 1; }
    public int Add(Vector3d normal) => Add((Vector3f)normal);
    public bool SetNormal(int index, Vector3f normal) { if (index == m_normals.Count) m_normals.Add(normal); else m_normals[index] = normal; return true; }
    public void Clear() => m_normals.Clear();
    /// <summary>Vertex normals as the area-weighted mean of the adjacent faces' normals.</summary>
    public bool ComputeNormals()
    {
      var acc = new Vector3d[m_mesh.Vertices.Count];
      foreach (var f in m_mesh.Faces)
      {
        var n = FaceNormal(m_mesh, f, false);
        foreach (var i in f.IsTriangle ? new[] { f.A, f.B, f.C } : new[] { f.A, f.B, f.C, f.D }) acc[i] += n;
      }
      m_normals.Clear();
      foreach (var a in acc) { var n = a; n.Unitize(); m_normals.Add((Vector3f)n); }
      return true;
    }
    internal static Vector3d FaceNormal(Mesh m, MeshFace f, bool unit)
    {
      Point3d a = m.Vertices.Point3dAt(f.A), b = m.Vertices.Point3dAt(f.B), c = m.Vertices.Point3dAt(f.C), d = m.Vertices.Point3dAt(f.D);
      var n = f.IsTriangle ? Vector3d.CrossProduct(b - a, c - a) : Vector3d.CrossProduct(c - a, d - b);
      if (unit) n.Unitize();
      return n;
    }
    public IEnumerator<Vector3f> GetEnumerator() => m_normals.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }

  [Serializable]
  public class MeshFaceNormalList : IEnumerable<Vector3f>
  {
    readonly Mesh m_mesh; readonly List<Vector3f> m_normals = new List<Vector3f>();
    internal MeshFaceNormalList(Mesh mesh) { m_mesh = mesh; }
    public int Count => m_normals.Count;
    public Vector3f this[int index] { get => m_normals[index]; set => m_normals[index] = value; }
    public int AddFaceNormal(Vector3f normal) { m_normals.Add(normal); return m_normals.Count - 1; }
    public bool ComputeFaceNormals() { m_normals.Clear(); foreach (var f in m_mesh.Faces) m_normals.Add((Vector3f)MeshVertexNormalList.FaceNormal(m_mesh, f, true)); return true; }
    public IEnumerator<Vector3f> GetEnumerator() => m_normals.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }

  [Serializable]
  public class MeshVertexColorList : IEnumerable<Color>
  {
    readonly List<Color> m_colors = new List<Color>();
    public int Count { get => m_colors.Count; set { while (m_colors.Count > value) m_colors.RemoveAt(m_colors.Count - 1); while (m_colors.Count < value) m_colors.Add(Color.Black); } }
    public Color this[int index] { get => m_colors[index]; set => m_colors[index] = value; }
    public int Add(Color color) { m_colors.Add(color); return m_colors.Count - 1; }
    public void Clear() => m_colors.Clear();
    public IEnumerator<Color> GetEnumerator() => m_colors.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }

  [Serializable]
  public class MeshTextureCoordinateList : IEnumerable<Point2f>
  {
    readonly List<Point2f> m_uv = new List<Point2f>();
    public int Count { get => m_uv.Count; set { while (m_uv.Count > value) m_uv.RemoveAt(m_uv.Count - 1); while (m_uv.Count < value) m_uv.Add(new Point2f(0f, 0f)); } }
    public Point2f this[int index] { get => m_uv[index]; set => m_uv[index] = value; }
    public int Add(Point2f tc) { m_uv.Add(tc); return m_uv.Count - 1; }
    public int Add(double s, double t) => Add(new Point2f(s, t));
    public bool SetTextureCoordinate(int index, Point2f tc) { if (index == m_uv.Count) m_uv.Add(tc); else m_uv[index] = tc; return true; }
    public bool SetTextureCoordinates(Point2f[] textureCoordinates) { m_uv.Clear(); m_uv.AddRange(textureCoordinates); return true; }
    internal Mesh Owner { get; set; }
    /// <summary>A coordinate per vertex from the mapping (the mesh's own vertices).</summary>
    public bool SetTextureCoordinates(Render.TextureMapping mapping)
    {
      if (mapping == null || Owner == null) return false;
      return SetTextureCoordinates(Enumerable.Range(0, Owner.Vertices.Count).Select(i => mapping.Map(Owner.Vertices.Point3dAt(i))).ToArray());
    }
    public void Clear() => m_uv.Clear();
    public IEnumerator<Point2f> GetEnumerator() => m_uv.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }
}

namespace Rhino.Geometry.Collections
{
  /// <summary>The mesh's vertices grouped by location: one topology vertex per distinct point.</summary>
  public class MeshTopologyVertexList
  {
    readonly Mesh m_mesh; readonly int[] m_topoOf; readonly List<List<int>> m_groups = new List<List<int>>();
    List<int>[] m_faces;
    internal readonly int Version;
    internal MeshTopologyVertexList(Mesh mesh)
    {
      m_mesh = mesh; m_topoOf = new int[mesh.Vertices.Count]; Version = mesh.Version;
      var byPoint = new Dictionary<Point3f, int>();
      for (int i = 0; i < m_topoOf.Length; i++)
      {
        var p = mesh.Vertices[i];
        if (!byPoint.TryGetValue(p, out var t)) { t = m_groups.Count; byPoint[p] = t; m_groups.Add(new List<int>()); }
        m_groups[t].Add(i); m_topoOf[i] = t;
      }
    }
    public int TopologyVertexIndex(int vertexIndex) => m_topoOf[vertexIndex];
    /// <summary>The faces using any vertex of the topology vertex, in face order.</summary>
    public int[] ConnectedFaces(int topologyVertexIndex)
    {
      if (m_faces == null)
      {
        m_faces = m_groups.Select(_ => new List<int>()).ToArray();
        for (int i = 0; i < m_mesh.Faces.Count; i++)
        {
          var f = m_mesh.Faces[i];
          foreach (var t in new[] { f.A, f.B, f.C, f.D }.Where(v => v >= 0 && v < m_topoOf.Length).Select(v => m_topoOf[v]).Distinct()) m_faces[t].Add(i);
        }
      }
      return m_faces[topologyVertexIndex].ToArray();
    }
  }
}
