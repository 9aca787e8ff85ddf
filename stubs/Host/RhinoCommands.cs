// Stand-in for Rhino's own commands and document, as far as the host plays them: the scripts "-_Export", "-_Open" and
// "-_Import" that plug-ins run through RhinoApp.RunScript (export of meshes to OBJ and STL, of the document to the
// RhinoCommon stand-in's File3dm, other formats through the loaded file-export plug-ins; open and import of OBJ files
// and of that File3dm), objects drawn by the user (points, polylines, boxes, mesh boxes, OBJ files) and a listing of
// what a document holds. Files written by Rhino itself (.3dm), .dwg, .dxf and the other formats need Rhino's own
// readers and writers: the host says so.
using System.Globalization;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.PlugIns;
using Rhino.Runtime;

namespace Host
{
  public static class RhinoCommands
  {
    /// <summary>Answers a script no loaded command takes (Rhino.Runtime.HostScript.CommandHandler).</summary>
    public static bool Run(RhinoDoc doc, string script)
    {
      var tokens = HostScript.Tokenize(script);
      var name = HostScript.CommandName(tokens[0]);
      // the file is the first argument that is no option ("_Name", "Name=Value") and has an extension
      var file = tokens.Skip(1).FirstOrDefault(t => !t.StartsWith("_") && !t.Contains("=") && Path.HasExtension(t));
      switch (name.ToLowerInvariant())
      {
        case "export": case "open": case "import":
          if (file == null) { RhinoApp.WriteLine(name + ": no file name in \"" + script + "\""); return false; }
          return name.ToLowerInvariant() == "export" ? Export(doc, file) : name.ToLowerInvariant() == "open" ? Open(file) : Import(doc, file, true) != null;
        default:
          RhinoApp.WriteLine("Unknown command: " + name + " (the host runs the loaded plug-ins' commands, and of Rhino's own only Export, Open and Import)");
          return false;
      }
    }

    /// <summary>Rhino's Export: the selected objects to OBJ or STL (as meshes) or to the stand-in's File3dm; other formats through the loaded file-export plug-ins.</summary>
    public static bool Export(RhinoDoc doc, string file)
    {
      var selected = doc.Objects.Where(o => o.IsSelected(false)).ToList();
      if (selected.Count == 0)
      {
        // as Rhino does when nothing is selected: it asks for the objects
        var go = new GetObject();
        go.SetCommandPrompt("Select objects to export");
        if (go.GetMultiple(1, 0) != GetResult.Object) { RhinoApp.WriteLine("Export: no objects selected"); return false; }
        selected = go.Objects().Select(r => r.Object()).ToList();
        foreach (var o in selected) o.Select(true);
      }
      switch (Path.GetExtension(file).ToLowerInvariant())
      {
        case ".obj": MeshFiles.WriteObj(file, Meshes(selected)); break;
        case ".stl": MeshFiles.WriteStl(file, Meshes(selected)); break;
        case ".3dm":
          using (var model = new File3dm())
          {
            foreach (var o in selected) model.AddObject(doc, o.Geometry, o.Attributes);
            model.Write(file, 8);
          }
          RhinoApp.WriteLine("Written in the RhinoCommon stand-in's own File3dm serialisation (Rhino cannot read it)");
          break;
        default:
          if (PlugIn.ExportFile(file, doc, new FileWriteOptions { WriteSelectedObjectsOnly = true }) != WriteFileResult.Success) return false;
          break;
      }
      RhinoApp.WriteLine("Exported " + selected.Count + " object(s) to " + file);
      return true;
    }

    static IEnumerable<(string name, Mesh mesh)> Meshes(IEnumerable<RhinoObject> objects)
    {
      foreach (var o in objects)
      {
        var meshes = o.GetMeshes(MeshType.Render).Where(m => m != null).ToArray();
        if (meshes.Length == 0) { RhinoApp.WriteLine("Export: " + o.ObjectType + " " + o.Id + " has no mesh; skipped"); continue; }
        var joined = new Mesh(); joined.Append(meshes);
        yield return (o.Name ?? o.ObjectType.ToString(), joined);
      }
    }

    /// <summary>Rhino's Open: a new document, filled from the file, becomes the active one.</summary>
    public static bool Open(string file)
    {
      var doc = RhinoDoc.Create(null);
      if (Import(doc, file, false) == null) { doc.Dispose(); return false; }
      doc.Name = Path.GetFileName(file); doc.Modified = false;
      RhinoDoc.ActiveDoc = doc;
      doc.RaiseEndOpenDocument(file, false);
      return true;
    }

    /// <summary>Rhino's Import: the objects of an OBJ file or of a stand-in File3dm file added to the document (selected, as Rhino leaves them); null when the file cannot be read.</summary>
    public static Guid[] Import(RhinoDoc doc, string file, bool select)
    {
      if (!File.Exists(file)) { RhinoApp.WriteLine("File not found: " + file); return null; }
      var ids = new List<Guid>();
      if (Path.GetExtension(file).Equals(".obj", StringComparison.OrdinalIgnoreCase))
        foreach (var (name, layer, mesh) in MeshFiles.ReadObj(file))
          ids.Add(doc.Objects.AddMesh(mesh, new ObjectAttributes { Name = name, LayerIndex = layer == null ? -1 : doc.Layers.FindName(layer)?.Index ?? doc.Layers.Add(layer, System.Drawing.Color.Black) }));
      else
      {
        var model = File3dm.Read(file);
        if (model == null)
        {
          RhinoApp.WriteLine("Cannot read " + Path.GetFileName(file) + ": the host reads OBJ files and the RhinoCommon stand-in's own File3dm files; .3dm files written by Rhino, .dwg, .dxf and other formats need Rhino's file readers");
          return null;
        }
        ids.AddRange(model.AddTo(doc));
      }
      if (select) { doc.Objects.UnselectAll(); doc.Objects.Select(ids); }
      return ids.ToArray();
    }

    /// <summary>Adds an object as a user draws it: "point" x,y,z; "polyline" x,y,z;x,y,z;...; "box" and "mesh" (see Values.Box); "obj" a file.</summary>
    public static Guid[] Add(RhinoDoc doc, string kind, string value)
    {
      switch (kind)
      {
        case "point": return new[] { doc.Objects.AddPoint(Values.Point(value)) };
        case "polyline": return new[] { doc.Objects.AddPolyline(value.Split(';').Select(Values.Point).ToList(), null) };
        case "box": return new[] { doc.Objects.AddBox(Values.Box(value), null) };
        case "mesh": return new[] { doc.Objects.AddMesh(Mesh.CreateFromBox(Values.Box(value), 1, 1, 1), null) };
        case "obj": return Import(doc, value, false) ?? throw new HostException("Cannot import " + value);
        default: throw new HostException("Unknown kind of object: " + kind);
      }
    }

    /// <summary>Gives objects their own display colour (the object's colour, as the Properties panel sets it).</summary>
    public static Guid[] Colour(RhinoDoc doc, Guid[] ids, string value)
    {
      foreach (var o in ids.Select(doc.Objects.FindId).Where(o => o != null))
      {
        o.Attributes.ObjectColor = Values.Colour(value);
        o.Attributes.ColorSource = ObjectColorSource.ColorFromObject;
      }
      return ids;
    }

    /// <summary>Writes what a document holds: its objects with their geometry and attributes, its layers and materials.</summary>
    public static void Describe(RhinoDoc doc, TextWriter w)
    {
      var objects = doc.Objects.ToList();
      w.WriteLine("Document \"" + doc.Name + "\": " + objects.Count + " object(s)");
      foreach (var o in objects)
      {
        var a = o.Attributes;
        var layer = a.LayerIndex >= 0 && a.LayerIndex < doc.Layers.Count ? doc.Layers[a.LayerIndex].FullPath : "?";
        w.WriteLine("  " + o.ObjectType + " " + o.Id + (a.Name == null ? "" : " \"" + a.Name + "\"") + " layer " + layer + ": " + Geometry(o));
        if (a.ColorSource == ObjectColorSource.ColorFromObject) w.WriteLine("    colour " + Rgb(a.ObjectColor));
        if (a.MaterialIndex >= 0 && a.MaterialIndex < doc.Materials.Count) w.WriteLine("    material " + doc.Materials[a.MaterialIndex].Name);
        var strings = a.GetUserStrings();
        foreach (string key in strings) w.WriteLine("    user text " + key + " = " + strings[key]);
      }
      if (doc.Layers.Count > 1) w.WriteLine("Layers: " + string.Join(", ", doc.Layers.Where(l => !l.IsDeleted).Select(l => l.FullPath + " (" + Rgb(l.Color) + ")")));
      if (doc.Materials.Count > 0) w.WriteLine("Materials: " + string.Join(", ", doc.Materials.Select(m => m.Name + " (" + Rgb(m.DiffuseColor) + ")")));
      if (doc.InstanceDefinitions.Any()) w.WriteLine("Blocks: " + string.Join(", ", doc.InstanceDefinitions.Select(d => d.Name + " (" + d.GetObjects().Length + " objects)")));
    }

    static string Rgb(System.Drawing.Color c) => c.R + "," + c.G + "," + c.B + (c.A == 255 ? "" : "," + c.A);

    static string Geometry(RhinoObject o)
    {
      string F(double x) => x.ToString("0.###", CultureInfo.InvariantCulture);
      switch (o.Geometry)
      {
        case Rhino.Geometry.Point p: return p.Location.ToString();
        case Mesh m: return m.Vertices.Count + " vertices, " + m.Faces.Count + " faces" + (m.TextureCoordinates.Count > 0 ? ", texture coordinates" : "") + (m.VertexColors.Count > 0 ? ", vertex colours" : "");
        case Curve c: return c.GetType().Name + ", length " + F(c.GetLength());
        case Brep b: return b.Faces.Count + " face(s)";
        default:
          if (o is InstanceObject i) return "block " + i.InstanceDefinition.Name;
          var box = o.Geometry?.GetBoundingBox(true) ?? BoundingBox.Empty;
          return o.Geometry?.GetType().Name + (box.IsValid ? ", bounding box " + box : "");
      }
    }
  }
}
