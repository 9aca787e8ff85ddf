// Stand-in for RhinoCommon's document objects (Rhino.DocObjects): object types, attributes, Rhino objects, object
// references, layers and materials, as plain data held by the stand-in RhinoDoc's tables.
using System.Collections.Specialized;
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
  [Flags]
  public enum ObjectType : uint
  {
    None = 0, Point = 1, PointSet = 2, Curve = 4, Surface = 8, Brep = 0x10, Mesh = 0x20, Light = 0x100, Annotation = 0x200,
    InstanceDefinition = 0x800, InstanceReference = 0x1000, TextDot = 0x2000, Grip = 0x4000, Detail = 0x8000, Hatch = 0x10000,
    MorphControl = 0x20000, SubD = 0x40000, BrepLoop = 0x80000, PolysrfFilter = 0x200000, EdgeFilter = 0x400000, PolyedgeFilter = 0x800000,
    MeshVertex = 0x01000000, MeshEdge = 0x02000000, MeshFace = 0x04000000, Cage = 0x08000000, Phantom = 0x10000000, ClipPlane = 0x20000000,
    Extrusion = 0x40000000, AnyObject = 0xFFFFFFFF
  }

  public enum ObjectColorSource { ColorFromLayer = 0, ColorFromObject = 1, ColorFromMaterial = 2, ColorFromParent = 3 }
  public enum ObjectMaterialSource { MaterialFromLayer = 0, MaterialFromObject = 1, MaterialFromParent = 3 }
  public enum ObjectMode { Normal = 0, Locked = 2 }
  public enum ObjectPlotWeightSource { PlotWeightFromLayer = 0, PlotWeightFromObject = 1, PlotWeightFromParent = 3 }
  public enum ObjectPlotColorSource { PlotColorFromLayer = 0, PlotColorFromObject = 1, PlotColorFromDisplay = 2, PlotColorFromParent = 3 }

  [Serializable]
  public class ObjectAttributes : Runtime.CommonObject
  {
    Dictionary<string, string> m_userStrings = new Dictionary<string, string>();
    public Guid ObjectId { get; set; }
    public string Name { get; set; }
    public int LayerIndex { get; set; }
    public int MaterialIndex { get; set; } = -1;
    public ObjectMaterialSource MaterialSource { get; set; }
    public Color ObjectColor { get; set; } = Color.Black;
    public ObjectColorSource ColorSource { get; set; }
    public Color PlotColor { get; set; } = Color.Black;
    public double PlotWeight { get; set; }
    public ObjectPlotWeightSource PlotWeightSource { get; set; }
    public ObjectPlotColorSource PlotColorSource { get; set; }
    public ObjectMode Mode { get; set; }
    public bool Visible { get; set; } = true;
    public bool SetUserString(string key, string value) { if (value == null) m_userStrings.Remove(key); else m_userStrings[key] = value; return true; }
    public string GetUserString(string key) => m_userStrings.TryGetValue(key, out var v) ? v : null;
    public NameValueCollection GetUserStrings() { var c = new NameValueCollection(); foreach (var kv in m_userStrings) c.Add(kv.Key, kv.Value); return c; }
    public ObjectAttributes Duplicate()
    {
      var a = (ObjectAttributes)MemberwiseClone();
      a.m_userStrings = new Dictionary<string, string>(m_userStrings);
      a.CopyUserDataFrom(this);
      return a;
    }
  }

  /// <summary>What document components (layers, materials, ...) share: here, the rule for their names.</summary>
  public abstract class ModelComponent : Runtime.CommonObject
  {
    /// <summary>A name is valid when it is not empty, has no control characters, does not start with a space or a
    /// bracket and holds no "::" (the layer path separator).</summary>
    public static bool IsValidComponentName(string name) =>
      !string.IsNullOrEmpty(name) && !name.Any(char.IsControl) && !char.IsWhiteSpace(name[0]) && "()[]{}".IndexOf(name[0]) < 0 && !name.Contains("::");
  }

  /// <summary>An object in a document: its geometry and attributes.</summary>
  public class RhinoObject : Runtime.CommonObject
  {
    internal RhinoObject(RhinoDoc doc, GeometryBase geometry, ObjectAttributes attributes)
    {
      Document = doc; Geometry = geometry; Attributes = attributes ?? new ObjectAttributes();
      if (Attributes.ObjectId == Guid.Empty) Attributes.ObjectId = Guid.NewGuid();
    }
    public RhinoDoc Document { get; internal set; }
    public GeometryBase Geometry { get; internal set; }
    public ObjectAttributes Attributes { get; set; }
    public Guid Id => Attributes.ObjectId;
    public string Name { get => Attributes.Name; set => Attributes.Name = value; }
    public ObjectType ObjectType => this is InstanceObject ? ObjectType.InstanceReference : Geometry?.ObjectType ?? ObjectType.None;
    public bool IsDeleted { get; internal set; }
    /// <summary>
    /// This stub returns a bool and ignores checkSubObjects; RhinoCommon's IsSelected returns an
    /// int selection level, 0 when the object is not selected.
    /// </summary>
    public bool IsSelected(bool checkSubObjects) => m_selected;
    bool m_selected;
    public int Select(bool on) { m_selected = on; return on ? 1 : 0; }
    public GeometryBase DuplicateGeometry() => Geometry?.Duplicate();
    /// <summary>
    /// frontMaterial is ignored here, so the front material is always given; in Rhino false gives
    /// the back material.
    /// </summary>
    public Material GetMaterial(bool frontMaterial)
    {
      var doc = Document ?? RhinoDoc.ActiveDoc;
      int index = Attributes.MaterialSource == ObjectMaterialSource.MaterialFromLayer && Attributes.LayerIndex >= 0 && Attributes.LayerIndex < doc.Layers.Count
        ? doc.Layers[Attributes.LayerIndex].RenderMaterialIndex : Attributes.MaterialIndex;
      return index >= 0 && index < doc.Materials.Count ? doc.Materials[index] : Material.DefaultMaterial;
    }
    /// <summary>
    /// meshType is ignored and meshes are built on each call; in Rhino the object's cached meshes
    /// of the requested type are returned.
    /// </summary>
    public Mesh[] GetMeshes(MeshType meshType) => Geometry switch
    {
      Mesh m => new[] { m },
      Brep b => Mesh.CreateFromBrep(b),
      Surface s => new[] { Mesh.CreateFromSurface(s) },
      SubD d => new[] { Mesh.CreateFromSubD(d, 0) },
      _ => new Mesh[0],
    };
    public override string ToString() => ObjectType + " " + Id;
    /// <summary>The object Rhino makes for a piece of geometry: a MeshObject for a mesh.</summary>
    internal static RhinoObject Create(RhinoDoc doc, GeometryBase geometry, ObjectAttributes attributes) =>
      geometry is Mesh ? new MeshObject(doc, geometry, attributes) : new RhinoObject(doc, geometry, attributes);
  }

  /// <summary>A mesh in a document.</summary>
  public class MeshObject : RhinoObject
  {
    internal MeshObject(RhinoDoc doc, GeometryBase geometry, ObjectAttributes attributes) : base(doc, geometry, attributes) { }
    public Mesh MeshGeometry => (Mesh)Geometry;
  }

  public enum MeshType { Default = 0, Render = 1 }

  /// <summary>A block instance in a document.</summary>
  public class InstanceObject : RhinoObject
  {
    internal InstanceObject(RhinoDoc doc, InstanceDefinition definition, Transform xform, ObjectAttributes attributes)
      : base(doc, new InstanceReferenceGeometry(definition.Id, xform), attributes) { InstanceDefinition = definition; }
    public InstanceDefinition InstanceDefinition { get; }
    public Transform InstanceXform => ((InstanceReferenceGeometry)Geometry).Xform;
  }

  [Serializable]
  public class InstanceReferenceGeometry : GeometryBase
  {
    public InstanceReferenceGeometry(Guid instanceDefinitionId, Transform transform) { ParentIdefId = instanceDefinitionId; Xform = transform; }
    public Guid ParentIdefId { get; }
    public Transform Xform { get; private set; }
    public override ObjectType ObjectType => ObjectType.InstanceReference;
    public override BoundingBox GetBoundingBox(bool accurate)
    {
      var def = RhinoDoc.ActiveDoc?.InstanceDefinitions.FindId(ParentIdefId);
      var b = BoundingBox.Unset;
      if (def != null) foreach (var o in def.GetObjects()) b.Union(o.Geometry.GetBoundingBox(Xform));
      return b;
    }
    public override bool Transform(Transform xform) { Xform = xform * Xform; return true; }
    protected override GeometryBase DuplicateGeometry() => new InstanceReferenceGeometry(ParentIdefId, Xform);
  }

  public class InstanceDefinition
  {
    internal readonly List<RhinoObject> Objects = new List<RhinoObject>();
    internal InstanceDefinition(int index, string name, string description, Point3d basePoint) { Index = index; Name = name; Description = description; BasePoint = basePoint; Id = Guid.NewGuid(); }
    public int Index { get; }
    public Guid Id { get; }
    public string Name { get; set; }
    public string Description { get; set; }
    public Point3d BasePoint { get; }
    public bool IsDeleted { get; internal set; }
    public RhinoObject[] GetObjects() => Objects.ToArray();
  }

  /// <summary>A reference to an object of a document (or to a piece of geometry that belongs to it).</summary>
  public class ObjRef : IDisposable
  {
    readonly RhinoObject m_object;
    public ObjRef(RhinoObject rhinoObject) { m_object = rhinoObject; }
    public RhinoObject Object() => m_object;
    /// <summary>
    /// Dispose does nothing here; in RhinoCommon it releases the reference's native data.
    /// </summary>
    public void Dispose() { }
  }

  [Serializable]
  public class Layer : Runtime.CommonObject
  {
    public Layer() { Id = Guid.NewGuid(); }
    public static Layer GetDefaultLayerProperties() => new Layer { Name = "Default" };
    public Guid Id { get; internal set; }
    public int Index { get; internal set; } = -1;
    public string Name { get; set; }
    public string FullPath => Parent == null ? Name : Parent.FullPath + PathSeparator + Name;
    public static string PathSeparator => "::";
    public Guid ParentLayerId { get; set; }
    internal Layer Parent => ParentLayerId == Guid.Empty ? null : (RhinoDoc.ActiveDoc?.Layers.FindId(ParentLayerId));
    public Color Color { get; set; } = Color.Black;
    public Color PlotColor { get; set; } = Color.Black;
    public int RenderMaterialIndex { get; set; } = -1;
    public double PlotWeight { get; set; }
    public Render.RenderMaterial RenderMaterial
    {
      get { var doc = RhinoDoc.ActiveDoc; return RenderMaterialIndex >= 0 && RenderMaterialIndex < doc.Materials.Count ? doc.Materials[RenderMaterialIndex].RenderMaterial : null; }
      set { var doc = RhinoDoc.ActiveDoc; if (value == null) { RenderMaterialIndex = -1; return; } var i = doc.Materials.Find(value.Material.Id, true); RenderMaterialIndex = i >= 0 ? i : doc.Materials.Add(value.Material); }
    }
    public Layer[] GetChildren() { var doc = RhinoDoc.ActiveDoc; var c = doc.Layers.Where(l => !l.IsDeleted && l.ParentLayerId == Id).ToArray(); return c.Length == 0 ? null : c; }
    public bool IsDeleted { get; internal set; }
    internal Layer Copy() => (Layer)MemberwiseClone();
    public override string ToString() => FullPath;
  }

  public enum TextureType { Bitmap = 1, Bump = 2, Transparency = 3 }

  [Serializable]
  public class Texture
  {
    public Texture() { Id = Guid.NewGuid(); }
    public Guid Id { get; }
    public string FileName { get; set; }
    public TextureType TextureType { get; set; }
  }

  [Serializable]
  public class Material : Runtime.CommonObject
  {
    readonly Dictionary<TextureType, Texture> m_textures = new Dictionary<TextureType, Texture>();
    public Material() { Id = Guid.NewGuid(); }
    public static Material DefaultMaterial => new Material { Name = "Default", DiffuseColor = Color.FromArgb(255, 255, 255) };
    public Guid Id { get; set; }
    public int Index { get; internal set; } = -1;
    public string Name { get; set; }
    public Color DiffuseColor { get; set; } = Color.White;
    public Color AmbientColor { get; set; } = Color.Black;
    public Color EmissionColor { get; set; } = Color.Black;
    public Color SpecularColor { get; set; } = Color.White;
    public double Shine { get; set; }
    public static double MaxShine => 255.0;
    public double Transparency { get; set; }
    public bool IsDeleted { get; internal set; }
    public Texture[] GetTextures() => m_textures.Values.ToArray();
    internal Render.RenderMaterial RenderMaterialCache;
    public Render.RenderMaterial RenderMaterial => Render.RenderMaterial.FromMaterial(this, RhinoDoc.ActiveDoc);
  }
}
