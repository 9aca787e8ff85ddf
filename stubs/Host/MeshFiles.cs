// Stand-in for Rhino's OBJ and STL file import and export: meshes read from and written to Wavefront OBJ (vertices,
// texture coordinates, normals, vertex colours as "v x y z r g b", faces; one mesh per object or group, a group's name
// also its layer, as Rhino imports OBJ groups as layers) and written to ASCII STL.
using System.Globalization;
using System.Text;
using Rhino.Geometry;

namespace Host
{
  public static class MeshFiles
  {
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static string F(double x) => x.ToString("R", Inv);

    /// <summary>The meshes of an OBJ file, one per object ("o") or group ("g"), each with the name it has there and its group's name as its layer (null outside a group).</summary>
    public static List<(string name, string layer, Mesh mesh)> ReadObj(string path)
    {
      if (!File.Exists(path)) throw new HostException("No such OBJ file: " + path);
      var v = new List<Point3d>(); var vc = new List<System.Drawing.Color?>(); var vt = new List<Point2f>(); var vn = new List<Vector3f>();
      var result = new List<(string name, string layer, Mesh mesh)>();
      string name = Path.GetFileNameWithoutExtension(path), layer = null;
      Mesh mesh = null; Dictionary<string, int> corners = null;
      void Finish() { if (mesh != null && mesh.Faces.Count > 0) result.Add((name, layer, mesh)); mesh = null; }
      double D(string s) => double.Parse(s, NumberStyles.Float, Inv);
      int Index(string s, int count) { var i = int.Parse(s, Inv); return i < 0 ? count + i : i - 1; }
      foreach (var raw in File.ReadLines(path))
      {
        var line = raw.Trim();
        var hash = line.IndexOf('#'); if (hash >= 0) line = line.Substring(0, hash).Trim();
        var t = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (t.Length == 0) continue;
        // Only v, vt, vn, o, g and f lines are read, and any other line, such as mtllib, usemtl or
        // s, is skipped, so materials never reach the meshes, unlike Rhino's OBJ import, which
        // reads the materials a file names.
        switch (t[0])
        {
          case "v":
            v.Add(new Point3d(D(t[1]), D(t[2]), D(t[3])));
            vc.Add(t.Length >= 7 ? System.Drawing.Color.FromArgb((int)Math.Round(D(t[4]) * 255), (int)Math.Round(D(t[5]) * 255), (int)Math.Round(D(t[6]) * 255)) : (System.Drawing.Color?)null);
            break;
          case "vt": vt.Add(new Point2f(D(t[1]), t.Length > 2 ? D(t[2]) : 0)); break;
          case "vn": vn.Add(new Vector3f((float)D(t[1]), (float)D(t[2]), (float)D(t[3]))); break;
          case "o": case "g": Finish(); if (t.Length > 1) name = string.Join(" ", t.Skip(1)); if (t[0] == "g") layer = t.Length > 1 ? name : null; break;
          case "f":
            if (mesh == null) { mesh = new Mesh(); corners = new Dictionary<string, int>(); }
            var face = new List<int>();
            foreach (var corner in t.Skip(1))
            {
              // one mesh vertex per distinct position/texture/normal triple
              if (!corners.TryGetValue(corner, out var index))
              {
                var parts = corner.Split('/');
                index = mesh.Vertices.Add(v[Index(parts[0], v.Count)]);
                if (vc[Index(parts[0], vc.Count)] is System.Drawing.Color colour && mesh.VertexColors.Count == index) mesh.VertexColors.Add(colour);
                if (parts.Length > 1 && parts[1].Length > 0 && mesh.TextureCoordinates.Count == index) mesh.TextureCoordinates.SetTextureCoordinate(index, vt[Index(parts[1], vt.Count)]);
                if (parts.Length > 2 && parts[2].Length > 0 && mesh.Normals.Count == index) mesh.Normals.SetNormal(index, vn[Index(parts[2], vn.Count)]);
                corners[corner] = index;
              }
              face.Add(index);
            }
            if (face.Count == 3) mesh.Faces.AddFace(face[0], face[1], face[2]);
            else if (face.Count == 4) mesh.Faces.AddFace(face[0], face[1], face[2], face[3]);
            else for (int i = 1; i + 1 < face.Count; i++) mesh.Faces.AddFace(face[0], face[i], face[i + 1]);
            break;
        }
      }
      Finish();
      foreach (var (_, _, m) in result)
      {
        if (m.TextureCoordinates.Count != m.Vertices.Count) m.TextureCoordinates.Clear();
        if (m.Normals.Count != m.Vertices.Count) m.Normals.Clear();
        if (m.VertexColors.Count != m.Vertices.Count) m.VertexColors.Clear();
      }
      return result;
    }

    /// <summary>Writes meshes to an OBJ file, each as an object with its name.</summary>
    public static void WriteObj(string path, IEnumerable<(string name, Mesh mesh)> meshes)
    {
      var sb = new StringBuilder();
      int vOffset = 1, tOffset = 1, nOffset = 1;
      foreach (var (name, m) in meshes)
      {
        sb.Append("o ").AppendLine(string.IsNullOrEmpty(name) ? "mesh" : name);
        for (int i = 0; i < m.Vertices.Count; i++) { var p = m.Vertices.Point3dAt(i); sb.AppendLine("v " + F(p.X) + " " + F(p.Y) + " " + F(p.Z)); }
        bool uv = m.TextureCoordinates.Count == m.Vertices.Count, n = m.Normals.Count == m.Vertices.Count;
        if (uv) foreach (var t in m.TextureCoordinates) sb.AppendLine("vt " + F(t.X) + " " + F(t.Y));
        if (n) foreach (var x in m.Normals) sb.AppendLine("vn " + F(x.X) + " " + F(x.Y) + " " + F(x.Z));
        string Corner(int i) => (i + vOffset) + (uv || n ? "/" + (uv ? (i + tOffset).ToString(Inv) : "") : "") + (n ? "/" + (i + nOffset) : "");
        foreach (var f in m.Faces)
          sb.AppendLine("f " + string.Join(" ", (f.IsTriangle ? new[] { f.A, f.B, f.C } : new[] { f.A, f.B, f.C, f.D }).Select(Corner)));
        vOffset += m.Vertices.Count; if (uv) tOffset += m.Vertices.Count; if (n) nOffset += m.Vertices.Count;
      }
      File.WriteAllText(path, sb.ToString());
    }

    /// <summary>Writes meshes to an ASCII STL file (quads split into two triangles).</summary>
    public static void WriteStl(string path, IEnumerable<(string name, Mesh mesh)> meshes)
    {
      // Only ASCII STL is written here, whereas Rhino's STL export can also write binary files.
      var sb = new StringBuilder();
      foreach (var (name, m) in meshes)
      {
        var solid = string.IsNullOrEmpty(name) ? "mesh" : name.Replace(' ', '_');
        sb.AppendLine("solid " + solid);
        foreach (var f in m.Faces)
          foreach (var tri in f.IsTriangle ? new[] { new[] { f.A, f.B, f.C } } : new[] { new[] { f.A, f.B, f.C }, new[] { f.A, f.C, f.D } })
          {
            Point3d a = m.Vertices.Point3dAt(tri[0]), b = m.Vertices.Point3dAt(tri[1]), c = m.Vertices.Point3dAt(tri[2]);
            var normal = Vector3d.CrossProduct(b - a, c - a); normal.Unitize();
            sb.AppendLine("  facet normal " + F(normal.X) + " " + F(normal.Y) + " " + F(normal.Z));
            sb.AppendLine("    outer loop");
            foreach (var p in new[] { a, b, c }) sb.AppendLine("      vertex " + F(p.X) + " " + F(p.Y) + " " + F(p.Z));
            sb.AppendLine("    endloop");
            sb.AppendLine("  endfacet");
          }
        sb.AppendLine("endsolid " + solid);
      }
      File.WriteAllText(path, sb.ToString());
    }
  }
}
