// Stand-in for what a user types or picks in Rhino and Grasshopper: the values given on the host's command line (or in
// a script) for a component's inputs and for the answers to a Rhino command's prompts.
using System.Drawing;
using System.Globalization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using Rhino.Runtime;

namespace Host
{
  public static class Values
  {
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// The values a text gives an input. Prefixed texts make values of their own: "pt:x,y,z", "vec:x,y,z",
    /// "col:r,g,b[,a]" (or a colour name, "#rrggbb"), "box:..." (a box), "mesh:..." (a mesh box), "obj:file.obj" (its
    /// meshes), "@N" / "@all" (objects of the Rhino document, as referenced geometry), "text:..." (the text as is),
    /// "move:x,y,z" (a translation, as Grasshopper's Move transform gives it), "bitmap:file" (an image file's bitmap).
    /// Other texts go to a generic input as an integer, number, boolean or text, and to a typed input as text, which
    /// the input casts to its own type (numbers, booleans, colours "r,g,b", points and vectors "x,y,z", JSON, paths).
    /// </summary>
    public static IEnumerable<object> Parse(string text, IGH_Param target)
    {
      var special = ParsePrefixed(text);
      if (special != null) return special;
      if (target?.Type == typeof(GH_Colour)) return new object[] { Colour(text) };
      if (target != null && target.Type != typeof(IGH_Goo) && target.Type != typeof(IGH_GeometricGoo)) return new object[] { text };
      if (int.TryParse(text, NumberStyles.Integer, Inv, out var i)) return new object[] { i };
      if (double.TryParse(text, NumberStyles.Float, Inv, out var d)) return new object[] { d };
      if (bool.TryParse(text, out var b)) return new object[] { b };
      return new object[] { text };
    }

    static object[] ParsePrefixed(string text)
    {
      string Rest(string prefix) => text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? text.Substring(prefix.Length) : null;
      if (Rest("text:") is string t) return new object[] { t };
      if (Rest("pt:") is string p) return new object[] { Point(p) };
      if (Rest("vec:") is string v) return new object[] { new Vector3d(Point(v)) };
      if (Rest("col:") is string c) return new object[] { Colour(c) };
      if (Rest("box:") is string bx) return new object[] { Box(bx) };
      if (Rest("mesh:") is string m) return new object[] { Mesh.CreateFromBox(Box(m), 1, 1, 1) };
      if (Rest("obj:") is string file) return MeshFiles.ReadObj(file).Select(x => (object)x.mesh).ToArray();
      if (Rest("move:") is string mv) return new object[] { Transform.Translation(new Vector3d(Point(mv))) };
      if (Rest("bitmap:") is string bmp) return new object[] { new Bitmap(bmp) };
      if (text.StartsWith("@")) return ObjectIds(text).Cast<object>().ToArray();
      return null;
    }

    /// <summary>"@all": every object of the active Rhino document; "@N": its N-th object (1 is the first added).</summary>
    public static Guid[] ObjectIds(string text)
    {
      var ids = RhinoDoc.ActiveDoc.Objects.Select(o => o.Id).ToArray();
      if (text.Equals("@all", StringComparison.OrdinalIgnoreCase)) return ids;
      if (int.TryParse(text.Substring(1), out var n) && n >= 1 && n <= ids.Length) return new[] { ids[n - 1] };
      throw new HostException("No object " + text + " in the document (it holds " + ids.Length + ")");
    }

    /// <summary>An answer to a prompt or dialog: Enter, Cancel (or Escape), "x,y,z" (a point), "@N"/"@all" (objects), else the text (an option "Name=Value", Yes/No, a file name).</summary>
    public static object Answer(string text)
    {
      if (text.Equals("Enter", StringComparison.OrdinalIgnoreCase)) return HostScript.Enter;
      if (text.Equals("Cancel", StringComparison.OrdinalIgnoreCase) || text.Equals("Escape", StringComparison.OrdinalIgnoreCase)) return HostScript.Cancel;
      if (text.StartsWith("@")) return ObjectIds(text);
      var parts = text.Split(',');
      if ((parts.Length == 2 || parts.Length == 3) && parts.All(x => double.TryParse(x, NumberStyles.Float, Inv, out _))) return Point(text);
      return text;
    }

    public static double[] Numbers(string text, params int[] counts)
    {
      var parts = text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
      var n = new double[parts.Length];
      for (int i = 0; i < parts.Length; i++)
        if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, Inv, out n[i])) throw new HostException("Not a number: " + parts[i] + " in " + text);
      if (!counts.Contains(n.Length)) throw new HostException("Expected " + string.Join(" or ", counts) + " numbers: " + text);
      return n;
    }

    public static Point3d Point(string text) { var n = Numbers(text, 2, 3); return new Point3d(n[0], n[1], n.Length > 2 ? n[2] : 0); }

    /// <summary>"sx,sy,sz": a box from the origin; "x0,y0,z0,x1,y1,z1": a box between two corners.</summary>
    public static Box Box(string text)
    {
      var n = Numbers(text, 3, 6);
      return n.Length == 3
        ? new Box(new BoundingBox(Point3d.Origin, new Point3d(n[0], n[1], n[2])))
        : new Box(new BoundingBox(new Point3d(n[0], n[1], n[2]), new Point3d(n[3], n[4], n[5])));
    }

    public static Color Colour(string text)
    {
      text = text.Trim();
      if (text.StartsWith("#") && int.TryParse(text.Substring(1), NumberStyles.HexNumber, Inv, out var hex))
        return text.Length == 7 ? Color.FromArgb(255, Color.FromArgb(hex)) : Color.FromArgb(hex);
      if (!text.Contains(",")) { var named = Color.FromName(text); if (named.IsKnownColor) return named; throw new HostException("Not a colour: " + text); }
      var n = Numbers(text, 3, 4).Select(x => (int)x).ToArray();
      return n.Length == 3 ? Color.FromArgb(n[0], n[1], n[2]) : Color.FromArgb(n[3], n[0], n[1], n[2]);
    }
  }
}
