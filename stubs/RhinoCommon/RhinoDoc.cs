// Stand-in for RhinoCommon's RhinoDoc and its tables (Rhino, Rhino.DocObjects.Tables): an in-memory document with
// object, layer, material, instance-definition, group, string and view tables.
using System.Drawing;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
  /// <summary>
  /// RhinoCommon's UnitSystem has further units, such as Mils, Yards and Nanometers, which this
  /// stub leaves out.
  /// </summary>
  public enum UnitSystem { None = 0, Microns = 1, Millimeters = 2, Centimeters = 3, Meters = 4, Kilometers = 5, Inches = 8, Feet = 9, Miles = 10, Unset = 255 }

  public class RhinoDoc : IDisposable
  {
    static readonly List<RhinoDoc> s_docs = new List<RhinoDoc>();
    static int s_serial;
    RhinoDoc(string name)
    {
      RuntimeSerialNumber = (uint)System.Threading.Interlocked.Increment(ref s_serial);
      Name = name;
      Objects = new ObjectTable(this); Layers = new LayerTable(this); Materials = new MaterialTable(this);
      InstanceDefinitions = new InstanceDefinitionTable(this); Strings = new StringTable();
      Views = new ViewTable(this); RenderMaterials = new Render.RenderMaterialTable(this);
      Layers.Add(Layer.GetDefaultLayerProperties());
    }
    /// <summary>The document commands and components work on; a host sets it (a first one is made on demand).</summary>
    public static RhinoDoc ActiveDoc
    {
      get { lock (s_docs) return s_active ??= Create(null); }
      set { lock (s_docs) s_active = value; }
    }
    static RhinoDoc s_active;
    /// <summary>
    /// The template name is ignored and every document starts with only the default layer, whereas
    /// RhinoCommon builds the new document from the named template.
    /// </summary>
    public static RhinoDoc Create(string modelTemplateFileName) { var d = new RhinoDoc("Untitled"); lock (s_docs) s_docs.Add(d); d.FireNew(); return d; }
    /// <summary>
    /// This is the same as Create in this stub; in RhinoCommon a headless document has no windows,
    /// while this one gets the same Perspective view as any other.
    /// </summary>
    public static RhinoDoc CreateHeadless(string modelTemplateFileName) => Create(modelTemplateFileName);
    public static RhinoDoc FromRuntimeSerialNumber(uint serialNumber) { lock (s_docs) return s_docs.FirstOrDefault(d => d.RuntimeSerialNumber == serialNumber); }

    public uint RuntimeSerialNumber { get; }
    public string Name { get; set; }
    public bool Modified { get; set; }
    public UnitSystem ModelUnitSystem { get; set; } = UnitSystem.Millimeters;
    public double ModelAbsoluteTolerance { get; set; } = 0.001;
    public double ModelAngleToleranceRadians { get; set; } = RhinoMath.ToRadians(1.0);
    public ObjectTable Objects { get; }
    public LayerTable Layers { get; }
    public MaterialTable Materials { get; }
    public InstanceDefinitionTable InstanceDefinitions { get; }
    public StringTable Strings { get; }
    public ViewTable Views { get; }
    public Render.RenderMaterialTable RenderMaterials { get; }
    public ObjectAttributes CreateDefaultAttributes() => new ObjectAttributes { LayerIndex = Layers.CurrentLayerIndex };
    /// <summary>Imports a file: this stand-in's File3dm files directly, other formats through RunScript("-_Import ...") for the host to answer.</summary>
    public bool Import(string filePath)
    {
      var file = FileIO.File3dm.Read(filePath);
      if (file == null) return RhinoApp.RunScript(RuntimeSerialNumber, "-_Import \"" + filePath + "\" _Enter", false);
      file.AddTo(this);
      return true;
    }
    /// <summary>Sets the model units; with scale, objects are scaled about the origin by the change of units.</summary>
    public void AdjustModelUnitSystem(UnitSystem newUnitSystem, bool scale)
    {
      var factor = RhinoMath.UnitScale(ModelUnitSystem, newUnitSystem);
      if (scale && factor != 1.0)
        foreach (var o in Objects.ToList()) Objects.Transform(o.Id, Transform.Scale(Point3d.Origin, factor), true);
      ModelUnitSystem = newUnitSystem;
    }
    public void Dispose() { lock (s_docs) { s_docs.Remove(this); if (s_active == this) s_active = null; } CloseDocument?.Invoke(null, new DocumentEventArgs(this)); }

    public static event EventHandler<DocumentEventArgs> NewDocument;
    public static event EventHandler<DocumentOpenEventArgs> EndOpenDocument;
    public static event EventHandler<DocumentEventArgs> CloseDocument;
    public static event EventHandler<RhinoObjectEventArgs> AddRhinoObject;
    public static event EventHandler<RhinoObjectEventArgs> DeleteRhinoObject;
    public static event EventHandler<RhinoReplaceObjectEventArgs> ReplaceRhinoObject;
    public static event EventHandler<RhinoObjectSelectionEventArgs> SelectObjects;
    public static event EventHandler<RhinoObjectSelectionEventArgs> DeselectObjects;
    public static event EventHandler<RhinoDeselectAllObjectsEventArgs> DeselectAllObjects;
    void FireNew() => NewDocument?.Invoke(null, new DocumentEventArgs(this));
    internal void FireAdd(RhinoObject o) => AddRhinoObject?.Invoke(this, new RhinoObjectEventArgs(o));
    internal void FireDelete(RhinoObject o) => DeleteRhinoObject?.Invoke(this, new RhinoObjectEventArgs(o));
    internal void FireReplace(RhinoObject oldObject, RhinoObject newObject) => ReplaceRhinoObject?.Invoke(this, new RhinoReplaceObjectEventArgs(oldObject, newObject));
    internal void FireSelect(RhinoObject[] o, bool selected) { if (selected) SelectObjects?.Invoke(this, new RhinoObjectSelectionEventArgs(this, o, true)); else DeselectObjects?.Invoke(this, new RhinoObjectSelectionEventArgs(this, o, false)); }
    internal void FireDeselectAll(int count) => DeselectAllObjects?.Invoke(this, new RhinoDeselectAllObjectsEventArgs(this, count));
    /// <summary>Lets a host raise EndOpenDocument after it has filled a document from a file.</summary>
    public void RaiseEndOpenDocument(string fileName, bool merge) => EndOpenDocument?.Invoke(null, new DocumentOpenEventArgs(this, fileName, merge));
    public override string ToString() => Name;
  }

  public class DocumentEventArgs : EventArgs
  {
    public DocumentEventArgs(RhinoDoc doc) { Document = doc; DocumentSerialNumber = doc.RuntimeSerialNumber; }
    public RhinoDoc Document { get; }
    public uint DocumentSerialNumber { get; }
  }

  public class DocumentOpenEventArgs : DocumentEventArgs
  {
    public DocumentOpenEventArgs(RhinoDoc doc, string fileName, bool merge) : base(doc) { FileName = fileName; Merge = merge; }
    public string FileName { get; }
    public bool Merge { get; }
  }
}

namespace Rhino.DocObjects
{
  public class RhinoObjectEventArgs : EventArgs
  {
    public RhinoObjectEventArgs(RhinoObject o) { TheObject = o; }
    public RhinoObject TheObject { get; }
  }

  public class RhinoReplaceObjectEventArgs : EventArgs
  {
    public RhinoReplaceObjectEventArgs(RhinoObject oldObject, RhinoObject newObject) { OldRhinoObject = oldObject; NewRhinoObject = newObject; }
    public RhinoObject OldRhinoObject { get; }
    public RhinoObject NewRhinoObject { get; }
  }

  public class RhinoObjectSelectionEventArgs : EventArgs
  {
    public RhinoObjectSelectionEventArgs(RhinoDoc doc, RhinoObject[] objects, bool selected) { Document = doc; RhinoObjects = objects; Selected = selected; }
    public RhinoDoc Document { get; }
    public RhinoObject[] RhinoObjects { get; }
    public bool Selected { get; }
  }

  public class RhinoDeselectAllObjectsEventArgs : EventArgs
  {
    public RhinoDeselectAllObjectsEventArgs(RhinoDoc doc, int count) { Document = doc; ObjectCount = count; }
    public RhinoDoc Document { get; }
    public int ObjectCount { get; }
  }

  public class ObjectEnumeratorSettings
  {
    public bool NormalObjects { get; set; } = true;
    public bool LockedObjects { get; set; } = true;
    public bool HiddenObjects { get; set; }
    public bool DeletedObjects { get; set; }
    public bool SelectedObjectsFilter { get; set; }
    public ObjectType ObjectTypeFilter { get; set; } = ObjectType.AnyObject;
    public int LayerIndexFilter { get; set; } = -1;
    public string NameFilter { get; set; }
  }
}

namespace Rhino.DocObjects.Tables
{
  public abstract class RhinoDocCommonTable<T> : IEnumerable<T>
  {
    protected readonly List<T> m_items = new List<T>();
    protected RhinoDocCommonTable(RhinoDoc doc) { Document = doc; }
    public RhinoDoc Document { get; }
    public int Count => m_items.Count;
    public T this[int index] => m_items[index];
    public virtual IEnumerator<T> GetEnumerator() => m_items.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public class ObjectTable : RhinoDocCommonTable<RhinoObject>
  {
    internal ObjectTable(RhinoDoc doc) : base(doc) { }
    IEnumerable<RhinoObject> Live => m_items.Where(o => !o.IsDeleted);
    public override IEnumerator<RhinoObject> GetEnumerator() => Live.ToList().GetEnumerator();

    public Guid Add(GeometryBase geometry, ObjectAttributes attributes) => geometry == null ? Guid.Empty : AddObject(RhinoObject.Create(Document, geometry.Duplicate(), attributes?.Duplicate())).Id;
    internal RhinoObject AddObject(RhinoObject o)
    {
      if (o.Attributes.LayerIndex < 0 || o.Attributes.LayerIndex >= Document.Layers.Count) o.Attributes.LayerIndex = Document.Layers.CurrentLayerIndex;
      m_items.Add(o); Document.Modified = true; Document.FireAdd(o);
      return o;
    }
    public Guid AddPoint(Point3d point) => AddPoint(point, null);
    public Guid AddPoint(Point3d point, ObjectAttributes attributes) => Add(new Geometry.Point(point), attributes);
    public Guid AddLine(Line line, ObjectAttributes attributes) => Add(new LineCurve(line), attributes);
    public Guid AddPolyline(IEnumerable<Point3d> points, ObjectAttributes attributes) => Add(new PolylineCurve(points), attributes);
    public Guid AddArc(Arc arc, ObjectAttributes attributes) => Add(new ArcCurve(arc), attributes);
    public Guid AddCircle(Circle circle, ObjectAttributes attributes) => Add(new ArcCurve(circle), attributes);
    public Guid AddEllipse(Ellipse ellipse, ObjectAttributes attributes) => Add(ellipse.ToNurbsCurve(), attributes);
    public Guid AddRectangle(Rectangle3d rectangle, ObjectAttributes attributes) => Add(rectangle.ToPolyline().ToPolylineCurve(), attributes);
    public Guid AddBox(Box box, ObjectAttributes attributes) => Add(Brep.CreateFromBox(box), attributes);
    public Guid AddSphere(Sphere sphere, ObjectAttributes attributes) => Add(Brep.CreateFromSphere(sphere), attributes);
    public Guid AddMesh(Mesh mesh, ObjectAttributes attributes) => Add(mesh, attributes);
    public Guid AddTextDot(TextDot dot, ObjectAttributes attributes) => Add(dot, attributes);
    public Guid AddText(TextEntity text, ObjectAttributes attributes) => Add(text, attributes);
    public Guid AddHatch(Hatch hatch, ObjectAttributes attributes) => Add(hatch, attributes);
    public Guid AddLinearDimension(LinearDimension dimension, ObjectAttributes attributes) => Add(dimension, attributes);
    public Guid AddAngularDimension(AngularDimension dimension, ObjectAttributes attributes) => Add(dimension, attributes);
    public Guid AddRadialDimension(RadialDimension dimension, ObjectAttributes attributes) => Add(dimension, attributes);
    public Guid AddInstanceObject(int instanceDefinitionIndex, Transform instanceXform) => AddInstanceObject(instanceDefinitionIndex, instanceXform, null);
    public Guid AddInstanceObject(int instanceDefinitionIndex, Transform instanceXform, ObjectAttributes attributes) =>
      AddObject(new InstanceObject(Document, Document.InstanceDefinitions[instanceDefinitionIndex], instanceXform, attributes?.Duplicate())).Id;

    public RhinoObject FindId(Guid id) => m_items.FirstOrDefault(o => o.Id == id && !o.IsDeleted);
    public RhinoObject Find(Guid id) => FindId(id);
    /// <summary>
    /// NormalObjects is never consulted, so clearing it still returns normal objects; in
    /// RhinoCommon, clearing it leaves them out.
    /// </summary>
    public RhinoObject[] FindByFilter(ObjectEnumeratorSettings s) => (s.DeletedObjects ? m_items : Live).Where(o =>
      (o.ObjectType & s.ObjectTypeFilter) != 0
      && (!s.SelectedObjectsFilter || o.IsSelected(false))
      && (s.HiddenObjects || o.Attributes.Visible)
      && (s.LockedObjects || o.Attributes.Mode != ObjectMode.Locked)
      && (s.LayerIndexFilter < 0 || o.Attributes.LayerIndex == s.LayerIndexFilter)
      && (s.NameFilter == null || o.Name == s.NameFilter)).ToArray();

    public bool Delete(Guid objectId, bool quiet) { var o = FindId(objectId); return o != null && Delete(o, quiet); }
    public bool Delete(RhinoObject obj, bool quiet) { if (obj == null || obj.IsDeleted) return false; obj.IsDeleted = true; Document.FireDelete(obj); return true; }
    public int Delete(IEnumerable<Guid> objectIds, bool quiet) => objectIds.Count(id => Delete(id, quiet));
    public bool Replace(ObjRef objref, GeometryBase geometry) => objref.Object() != null && ReplaceGeometry(objref.Object(), geometry);
    bool ReplaceGeometry(RhinoObject old, GeometryBase geometry)
    {
      var replacement = RhinoObject.Create(Document, geometry.Duplicate(), old.Attributes);
      old.IsDeleted = true; m_items[m_items.IndexOf(old)] = replacement;
      Document.FireReplace(old, replacement);
      return true;
    }
    public Guid Transform(Guid objectId, Transform xform, bool deleteOriginal)
    {
      var o = FindId(objectId); if (o == null) return Guid.Empty;
      var g = o.Geometry.Duplicate(); g.Transform(xform);
      if (deleteOriginal) { ReplaceGeometry(o, g); return o.Id; }
      var a = o.Attributes.Duplicate(); a.ObjectId = Guid.Empty;
      return Add(g, a);
    }
    public bool Select(Guid objectId) => Select(objectId, true);
    public bool Select(Guid objectId, bool select) { var o = FindId(objectId); if (o == null) return false; o.Select(select); Document.FireSelect(new[] { o }, select); return true; }
    public int Select(IEnumerable<Guid> objectIds) => objectIds.Count(Select);
    public int UnselectAll() => UnselectAll(false);
    public int UnselectAll(bool ignorePersistentSelections)
    {
      var sel = Live.Where(o => o.IsSelected(false)).ToArray();
      foreach (var o in sel) o.Select(false);
      Document.FireDeselectAll(sel.Length);
      return sel.Length;
    }
  }

  public class LayerTable : RhinoDocCommonTable<Layer>
  {
    internal LayerTable(RhinoDoc doc) : base(doc) { }
    public int CurrentLayerIndex { get; private set; }
    public bool SetCurrentLayerIndex(int layerIndex, bool quiet) { if (layerIndex < 0 || layerIndex >= Count) return false; CurrentLayerIndex = layerIndex; return true; }
    public int Add(Layer layer)
    {
      if (layer == null || string.IsNullOrEmpty(layer.Name)) return -1;
      if (m_items.Any(l => !l.IsDeleted && l.ParentLayerId == layer.ParentLayerId && string.Equals(l.Name, layer.Name, StringComparison.OrdinalIgnoreCase))) return -1;
      var copy = layer.Copy();
      copy.Index = m_items.Count; m_items.Add(copy); layer.Index = copy.Index;
      return copy.Index;
    }
    public int Add(string layerName, Color layerColor) => Add(new Layer { Name = layerName, Color = layerColor });
    public Layer FindName(string layerName, int startIndex) => m_items.Skip(Math.Max(0, startIndex)).FirstOrDefault(l => !l.IsDeleted && string.Equals(l.Name, layerName, StringComparison.OrdinalIgnoreCase));
    /// <summary>Adds a layer with a new unique name ("Layer 01", ...).</summary>
    public int Add() { int i = 1; while (FindName("Layer " + i.ToString("00")) != null) i++; return Add(new Layer { Name = "Layer " + i.ToString("00") }); }
    public Layer FindName(string layerName) => m_items.FirstOrDefault(l => !l.IsDeleted && string.Equals(l.Name, layerName, StringComparison.OrdinalIgnoreCase));
    public Layer FindId(Guid id) => m_items.FirstOrDefault(l => l.Id == id);
    public Layer FindIndex(int index) => index >= 0 && index < m_items.Count ? m_items[index] : null;
    public int FindByFullPath(string layerPath, int notFoundReturnValue) =>
      m_items.FirstOrDefault(l => !l.IsDeleted && string.Equals(l.FullPath, layerPath, StringComparison.OrdinalIgnoreCase))?.Index ?? notFoundReturnValue;
  }

  public class MaterialTable : RhinoDocCommonTable<Material>
  {
    internal MaterialTable(RhinoDoc doc) : base(doc) { }
    public int Add(Material material) { material.Index = m_items.Count; m_items.Add(material); return material.Index; }
    public int Find(Guid materialId, bool ignoreDeletedMaterials) => m_items.FindIndex(m => m.Id == materialId && !(ignoreDeletedMaterials && m.IsDeleted));
  }

  public class InstanceDefinitionTable : RhinoDocCommonTable<InstanceDefinition>
  {
    internal InstanceDefinitionTable(RhinoDoc doc) : base(doc) { }
    public override IEnumerator<InstanceDefinition> GetEnumerator() => m_items.Where(d => !d.IsDeleted).ToList().GetEnumerator();
    public int Add(string name, string description, Point3d basePoint, GeometryBase geometry, ObjectAttributes attributes) => Add(name, description, basePoint, new[] { geometry }, new[] { attributes });
    public int Add(string name, string description, Point3d basePoint, IEnumerable<GeometryBase> geometry, IEnumerable<ObjectAttributes> attributes)
    {
      if (Find(name) != null) return -1;
      var def = new InstanceDefinition(m_items.Count, name, description, basePoint);
      var attrs = attributes?.ToList();
      int i = 0;
      foreach (var g in geometry)
      {
        // definition geometry is stored relative to the base point
        var d = g.Duplicate(); d.Transform(Transform.Translation(Point3d.Origin - basePoint));
        def.Objects.Add(RhinoObject.Create(Document, d, attrs != null && i < attrs.Count ? attrs[i]?.Duplicate() : null));
        i++;
      }
      m_items.Add(def);
      return def.Index;
    }
    public InstanceDefinition Find(string instanceDefinitionName) => m_items.FirstOrDefault(d => !d.IsDeleted && string.Equals(d.Name, instanceDefinitionName, StringComparison.OrdinalIgnoreCase));
    public InstanceDefinition FindId(Guid id) => m_items.FirstOrDefault(d => d.Id == id && !d.IsDeleted);
    public bool Delete(int idefIndex, bool deleteReferences, bool quiet)
    {
      if (idefIndex < 0 || idefIndex >= Count) return false;
      var def = m_items[idefIndex];
      var refs = Document.Objects.OfType<InstanceObject>().Where(o => o.InstanceDefinition == def).ToList();
      if (refs.Count > 0 && !deleteReferences) return false;
      foreach (var r in refs) Document.Objects.Delete(r, true);
      def.IsDeleted = true; return true;
    }
  }

  public class StringTable
  {
    readonly Dictionary<string, string> m_values = new Dictionary<string, string>();
    public string SetString(string key, string value) { m_values.TryGetValue(key, out var old); if (value == null) m_values.Remove(key); else m_values[key] = value; return old; }
    public string SetString(string section, string entry, string value) => SetString(section + "\\" + entry, value);
    public string GetValue(string key) => m_values.TryGetValue(key, out var v) ? v : null;
    public string GetValue(string section, string entry) => GetValue(section + "\\" + entry);
  }

  public class ViewTable : IEnumerable<Display.RhinoView>
  {
    readonly List<Display.RhinoView> m_views = new List<Display.RhinoView>();
    internal ViewTable(RhinoDoc doc) { Document = doc; m_views.Add(new Display.RhinoView("Perspective")); }
    public RhinoDoc Document { get; }
    /// <summary>
    /// The getter always gives the single Perspective view and the setter does nothing, whereas
    /// RhinoCommon makes the assigned view active.
    /// </summary>
    public Display.RhinoView ActiveView { get => m_views[0]; set { } }
    public bool RedrawEnabled { get; set; } = true;
    /// <summary>Counts redraws: the stand-in has no screen.</summary>
    public int RedrawCount { get; private set; }
    /// <summary>
    /// This counts even when RedrawEnabled is false; in RhinoCommon, turning RedrawEnabled off
    /// suppresses screen redraws.
    /// </summary>
    public void Redraw() => RedrawCount++;
    public IEnumerator<Display.RhinoView> GetEnumerator() => m_views.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
