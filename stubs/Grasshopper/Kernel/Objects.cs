// Stand-in for Grasshopper's document objects (Grasshopper.Kernel): instance descriptions, document objects, active
// objects with their runtime messages, attributes and the menu helpers, written from the project's calls. There is
// no canvas: attributes keep a bounds rectangle and a pivot, and rendering draws nothing.
using System.Drawing;
using System.Windows.Forms;
using GH_IO;
using GH_IO.Serialization;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel
{
  [Flags]
  public enum GH_Exposure { hidden = -1, primary = 2, secondary = 4, tertiary = 8, quarternary = 16, quinary = 32, senary = 64, septenary = 128, dropdown = 8192, obscure = 65536 }
  public enum GH_RuntimeMessageLevel { Blank = 0, Debug = 1, Remark = 2, Warning = 10, Error = 20 }
  public enum GH_ParamAccess { item = 0, list = 1, tree = 2 }
  public enum GH_ParamKind { floating = 0, input = 1, output = 2 }
  public enum GH_ParameterSide { Input = 0, Output = 1 }
  public enum GH_DataMapping { None = 0, Flatten = 1, Graft = 2 }
  public enum GH_SolutionPhase { Blank = 0, Collecting = 1, Collected = 2, Computing = 3, Computed = 4 }
  /// <summary>
  /// Only cancel is defined in this stub. Grasshopper's enum also has success and accept, so code
  /// written against it can name results that do not exist here.
  /// </summary>
  public enum GH_GetterResult { cancel = 1 }
  public enum GH_LoadingInstruction { Proceed = 0, Abort = 1 }
  public enum GH_ParamData { @void = 0, @local = 1, remote = 2 }
  public enum GH_ObjectEventType { Sources = 1, PersistentData = 9 }

  /// <summary>Helpers of this stand-in.</summary>
  internal static class GH_StandIn
  {
    /// <summary>A fixed id made from a name (for the built-in objects of this stand-in).</summary>
    public static Guid NameGuid(string name)
    {
      using (var md5 = System.Security.Cryptography.MD5.Create()) return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(name)));
    }

    static Dictionary<Guid, Type> s_builtIn;
    /// <summary>A new one of Grasshopper's own objects (sliders, panels, parameters, ...) by its component guid, or null.</summary>
    public static IGH_DocumentObject EmitBuiltIn(Guid id)
    {
      if (s_builtIn == null)
      {
        var found = new Dictionary<Guid, Type>();
        foreach (var t in typeof(GH_StandIn).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && typeof(IGH_DocumentObject).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null))
        {
          try { found[((IGH_DocumentObject)Activator.CreateInstance(t)).ComponentGuid] = t; } catch (Exception) { }
        }
        s_builtIn = found;
      }
      return s_builtIn.TryGetValue(id, out var type) ? (IGH_DocumentObject)Activator.CreateInstance(type) : null;
    }
  }

  public interface IGH_InstanceDescription
  {
    string Name { get; set; }
    string NickName { get; set; }
    string Description { get; set; }
    string Category { get; set; }
    string SubCategory { get; set; }
    Guid InstanceGuid { get; }
    void NewInstanceGuid();
  }

  public class GH_InstanceDescription : IGH_InstanceDescription
  {
    public GH_InstanceDescription() { InstanceGuid = Guid.NewGuid(); }
    public GH_InstanceDescription(string name, string nickname, string description, string category, string subCategory) : this()
    { Name = name; NickName = nickname; Description = description; Category = category; SubCategory = subCategory; }
    public GH_InstanceDescription(IGH_InstanceDescription other) : this(other.Name, other.NickName, other.Description, other.Category, other.SubCategory) { }
    public string Name { get; set; }
    public virtual string NickName { get; set; }
    public string Description { get; set; }
    public string Category { get; set; }
    public string SubCategory { get; set; }
    public Guid InstanceGuid { get; private set; }
    public void NewInstanceGuid() => InstanceGuid = Guid.NewGuid();
    public void NewInstanceGuid(Guid uuid) => InstanceGuid = uuid;
  }

  public interface IGH_DocumentObject : IGH_InstanceDescription, GH_ISerializable
  {
    Guid ComponentGuid { get; }
    GH_Exposure Exposure { get; }
    Bitmap Icon_24x24 { get; }
    IGH_Attributes Attributes { get; set; }
    bool Obsolete { get; }
    void CreateAttributes();
    GH_Document OnPingDocument();
    void ExpireSolution(bool recompute);
    void ExpirePreview(bool redraw);
    void AddedToDocument(GH_Document document);
    void RemovedFromDocument(GH_Document document);
    Guid RecordUndoEvent(string name);
    event IGH_DocumentObject.SolutionExpiredEventHandler SolutionExpired;
    event IGH_DocumentObject.ObjectChangedEventHandler ObjectChanged;
    delegate void SolutionExpiredEventHandler(IGH_DocumentObject sender, GH_SolutionExpiredEventArgs e);
    delegate void ObjectChangedEventHandler(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e);
  }


  public class GH_SolutionExpiredEventArgs : EventArgs
  {
    public GH_SolutionExpiredEventArgs(bool recompute) { Recompute = recompute; }
    public bool Recompute { get; }
  }

  public class GH_ObjectChangedEventArgs : EventArgs
  {
    public GH_ObjectChangedEventArgs(IGH_DocumentObject sender, GH_ObjectEventType type) { Sender = sender; Type = type; }
    public IGH_DocumentObject Sender { get; }
    public GH_ObjectEventType Type { get; }
  }

  public abstract class GH_DocumentObject : GH_InstanceDescription, IGH_DocumentObject
  {
    protected IGH_Attributes m_attributes;
    GH_Document m_document;
    protected GH_DocumentObject(IGH_InstanceDescription tag) : base(tag) { }
    protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory) : base(name, nickname, description, category, subCategory) { }
    public abstract Guid ComponentGuid { get; }
    public virtual GH_Exposure Exposure => GH_Exposure.primary;
    protected virtual Bitmap Icon => null;
    public Bitmap Icon_24x24 => Icon;
    public virtual bool Obsolete => GetType().GetCustomAttributes(typeof(ObsoleteAttribute), true).Length > 0;
    public IGH_Attributes Attributes
    {
      get { if (m_attributes == null) CreateAttributes(); return m_attributes; }
      set => m_attributes = value;
    }
    public abstract void CreateAttributes();
    /// <summary>The document the object was added to, else the open document that holds it (an override of AddedToDocument may skip the base).</summary>
    public virtual GH_Document OnPingDocument() => m_document ?? Instances.DocumentServer.FirstOrDefault(d => d.Objects.Contains(this));
    /// <summary>Clears this object's data and that of every object downstream of it; with recompute, solves the document.</summary>
    public virtual void ExpireSolution(bool recompute)
    {
      var pending = new Stack<IGH_DocumentObject>(); var seen = new HashSet<IGH_DocumentObject>();
      pending.Push(this);
      while (pending.Count > 0)
      {
        var o = pending.Pop();
        if (!seen.Add(o)) continue;
        if (o is GH_DocumentObject d) { d.ExpireData(); foreach (var next in d.Downstream()) pending.Push(next); }
      }
      SolutionExpired?.Invoke(this, new GH_SolutionExpiredEventArgs(recompute));
      if (recompute) OnPingDocument()?.NewSolution(false);
    }
    internal virtual void ExpireData() { }
    /// <summary>The objects that take this object's data: a parameter's recipients (their components), a component's outputs' recipients.</summary>
    internal virtual IEnumerable<IGH_DocumentObject> Downstream() => Enumerable.Empty<IGH_DocumentObject>();
    /// <summary>
    /// Does nothing in this stub. In Grasshopper, expiring the preview marks the object's viewport
    /// display as out of date and, with redraw, refreshes the Rhino views.
    /// </summary>
    public virtual void ExpirePreview(bool redraw) { }
    public virtual void AddedToDocument(GH_Document document) { m_document = document; }
    public virtual void RemovedFromDocument(GH_Document document) { m_document = null; }
    public virtual void OnObjectChanged(GH_ObjectEventType eventType) => ObjectChanged?.Invoke(this, new GH_ObjectChangedEventArgs(this, eventType));
    public Guid RecordUndoEvent(string name) => OnPingDocument()?.UndoUtil.RecordGenericObjectEvent(name, this) ?? Guid.Empty;
    public event IGH_DocumentObject.SolutionExpiredEventHandler SolutionExpired;
    public event IGH_DocumentObject.ObjectChangedEventHandler ObjectChanged;
    public virtual bool AppendMenuItems(ToolStripDropDown menu) { AppendAdditionalMenuItems(menu); return true; }
    public virtual void AppendAdditionalMenuItems(ToolStripDropDown menu) { }
    /// <summary>
    /// Only the instance id and the name and description strings are stored here. Grasshopper also
    /// writes the object's attributes, such as its canvas position, into the archive; this stub
    /// does not.
    /// </summary>
    public virtual bool Write(GH_IWriter writer)
    {
      writer.SetGuid("InstanceGuid", InstanceGuid);
      writer.SetString("Name", Name ?? string.Empty);
      writer.SetString("NickName", NickName ?? string.Empty);
      writer.SetString("Description", Description ?? string.Empty);
      return true;
    }
    public virtual bool Read(GH_IReader reader)
    {
      if (reader.ItemExists("InstanceGuid")) NewInstanceGuid(reader.GetGuid("InstanceGuid"));
      if (reader.ItemExists("Name")) Name = reader.GetString("Name");
      if (reader.ItemExists("NickName")) NickName = reader.GetString("NickName");
      if (reader.ItemExists("Description")) Description = reader.GetString("Description");
      return true;
    }
    public override string ToString() => Name;

    public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text) => Menu_AppendItem(menu, text, null, null, true, false);
    public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click) => Menu_AppendItem(menu, text, click, null, true, false);
    public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, bool enabled, bool @checked) => Menu_AppendItem(menu, text, click, null, enabled, @checked);
    public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, Image icon, bool enabled, bool @checked)
    {
      var item = new ToolStripMenuItem(text, icon, click) { Enabled = enabled, Checked = @checked };
      menu?.Items.Add(item);
      return item;
    }
    public static ToolStripSeparator Menu_AppendSeparator(ToolStrip menu) { var s = new ToolStripSeparator(); menu?.Items.Add(s); return s; }
    /// <summary>A text box in the menu; its handlers get the GH_MenuTextBox.</summary>
    public static ToolStripTextBox Menu_AppendTextItem(ToolStrip menu, string text, GH_MenuTextBox.KeyDownEventHandler keydown, GH_MenuTextBox.TextChangedEventHandler textchanged, bool lockOnFocus)
    {
      var box = new GH_MenuTextBox(menu, text, lockOnFocus) { KeyDownHandler = keydown, TextChangedHandler = textchanged };
      menu?.Items.Add(box.TextBoxItem);
      return box.TextBoxItem;
    }
    /// <summary>A control in the menu; its key events reach the handler with the GH_MenuCustomControl.</summary>
    public static GH_MenuCustomControl Menu_AppendCustomItem(ToolStrip menu, Control control, GH_MenuCustomControl.KeyDownEventHandler keydown)
    {
      var item = new GH_MenuCustomControl(menu, control, false);
      if (keydown != null) control.KeyDown += (s, e) => keydown(item, e);
      return item;
    }
  }

  /// <summary>A runtime message of an active object.</summary>
  public interface IGH_ActiveObject : IGH_DocumentObject
  {
    bool Locked { get; set; }
    GH_SolutionPhase Phase { get; set; }
    GH_RuntimeMessageLevel RuntimeMessageLevel { get; }
    void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text);
    void ClearData();
    void CollectData();
    void ComputeData();
  }

  public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
  {
    readonly List<(GH_RuntimeMessageLevel level, string text)> m_messages = new List<(GH_RuntimeMessageLevel, string)>();
    protected GH_ActiveObject(IGH_InstanceDescription tag) : base(tag) { }
    protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory) : base(name, nickname, description, category, subCategory) { }
    internal GH_ParamKind ParamKind = GH_ParamKind.floating;
    /// <summary>The component a parameter is registered with.</summary>
    internal IGH_DocumentObject OwnerObject;
    public bool Locked { get; set; }
    public GH_SolutionPhase Phase { get; set; }
    public double ProcessorTime { get; protected set; }
    public GH_RuntimeMessageLevel RuntimeMessageLevel { get { lock (m_messages) return m_messages.Count == 0 ? GH_RuntimeMessageLevel.Blank : m_messages.Max(m => m.level); } }
    public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) { lock (m_messages) return m_messages.Where(m => m.level == level).Select(m => m.text).ToList(); }
    public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) { lock (m_messages) if (!m_messages.Contains((level, text))) m_messages.Add((level, text)); }
    public virtual void ClearRuntimeMessages() { lock (m_messages) m_messages.Clear(); }
    public virtual void ClearData() { ClearRuntimeMessages(); Phase = GH_SolutionPhase.Blank; }
    internal override void ExpireData() => ClearData();
    public virtual void CollectData() { }
    public virtual void ComputeData() { }
    public override bool Write(GH_IWriter writer) { base.Write(writer); writer.SetBoolean("Locked", Locked); return true; }
    public override bool Read(GH_IReader reader) { base.Read(reader); if (reader.ItemExists("Locked")) Locked = reader.GetBoolean("Locked"); return true; }
  }

  /// <summary>What a preview is drawn with: the viewport, its pipeline and the canvas's preview colours and materials.</summary>
  public class GH_PreviewArgs : EventArgs, IGH_PreviewArgs
  {
    public GH_PreviewArgs(GH_Document document, Rhino.Display.DisplayPipeline display, Rhino.Display.RhinoViewport viewport) { Document = document; Display = display; Viewport = viewport; }
    public GH_Document Document { get; }
    public Rhino.Display.DisplayPipeline Display { get; }
    public Rhino.Display.RhinoViewport Viewport { get; }
    /// <summary>
    /// These colours, materials and the curve thickness are fixed values in this stub. In
    /// Grasshopper they come from the document's preview settings, so a user's chosen preview
    /// colours are not reflected here.
    /// </summary>
    public Color WireColour { get; } = Color.FromArgb(150, 0, 0);
    public Color WireColour_Selected { get; } = Color.FromArgb(0, 150, 0);
    public Rhino.Display.DisplayMaterial ShadeMaterial { get; } = new Rhino.Display.DisplayMaterial(Color.FromArgb(150, 0, 0), 0.5);
    public Rhino.Display.DisplayMaterial ShadeMaterial_Selected { get; } = new Rhino.Display.DisplayMaterial(Color.FromArgb(0, 150, 0), 0.5);
    public Rhino.Geometry.MeshingParameters MeshingParameters { get; } = Rhino.Geometry.MeshingParameters.Default;
    public int DefaultCurveThickness { get; } = 2;
  }
  public interface IGH_PreviewArgs
  {
    Rhino.Display.DisplayPipeline Display { get; }
    Rhino.Display.RhinoViewport Viewport { get; }
    Color WireColour { get; }
    Color WireColour_Selected { get; }
    Rhino.Display.DisplayMaterial ShadeMaterial { get; }
    Rhino.Display.DisplayMaterial ShadeMaterial_Selected { get; }
    Rhino.Geometry.MeshingParameters MeshingParameters { get; }
    int DefaultCurveThickness { get; }
  }
  public class GH_PreviewWireArgs
  {
    public GH_PreviewWireArgs(Rhino.Display.RhinoViewport viewport, Rhino.Display.DisplayPipeline pipeline, Color colour, int thickness) { Viewport = viewport; Pipeline = pipeline; Color = colour; Thickness = thickness; }
    public Rhino.Display.RhinoViewport Viewport { get; }
    public Rhino.Display.DisplayPipeline Pipeline { get; }
    public Color Color { get; }
    public int Thickness { get; }
  }
  public class GH_PreviewMeshArgs
  {
    public GH_PreviewMeshArgs(Rhino.Display.RhinoViewport viewport, Rhino.Display.DisplayPipeline pipeline, Rhino.Display.DisplayMaterial material, Rhino.Geometry.MeshingParameters meshing) { Viewport = viewport; Pipeline = pipeline; Material = material; MeshingParameters = meshing; }
    public Rhino.Display.RhinoViewport Viewport { get; }
    public Rhino.Display.DisplayPipeline Pipeline { get; }
    public Rhino.Display.DisplayMaterial Material { get; }
    public Rhino.Geometry.MeshingParameters MeshingParameters { get; }
  }

  public interface IGH_PreviewObject
  {
    bool Hidden { get; set; }
  }

  public interface IGH_BakeAwareObject
  {
    bool IsBakeCapable { get; }
    void BakeGeometry(Rhino.RhinoDoc doc, List<Guid> obj_ids);
    void BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, List<Guid> obj_ids);
  }

  public interface IGH_Attributes : GH_ISerializable
  {
    IGH_DocumentObject DocObject { get; }
    RectangleF Bounds { get; set; }
    PointF Pivot { get; set; }
    bool Selected { get; set; }
    bool HasInputGrip { get; }
    IGH_Attributes GetTopLevel { get; }
    void ExpireLayout();
    void PerformLayout();
  }

  public abstract class GH_Attributes<T> : IGH_Attributes where T : IGH_DocumentObject
  {
    protected GH_Attributes(T owner) { Owner = owner; }
    public T Owner { get; }
    public IGH_DocumentObject DocObject => Owner;
    public IGH_Attributes Parent { get; set; }
    public virtual RectangleF Bounds { get; set; } = new RectangleF(0, 0, 50, 20);
    public virtual PointF Pivot { get; set; }
    public bool Selected { get; set; }
    public virtual bool HasInputGrip => false;
    public virtual bool HasOutputGrip => false;
    public IGH_Attributes GetTopLevel => Parent == null ? this : Parent.GetTopLevel;
    public virtual void ExpireLayout() { }
    public void PerformLayout() => Layout();
    protected virtual void Layout() { }
    protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel) { }
    public virtual GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
    public virtual GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
    public virtual void SetupTooltip(PointF point, GH_TooltipDisplayEventArgs e) { }
    public virtual bool Write(GH_IWriter writer) { writer.SetDrawingPointF("Pivot", Pivot); return true; }
    public virtual bool Read(GH_IReader reader) { if (reader.ItemExists("Pivot")) Pivot = reader.GetDrawingPointF("Pivot"); return true; }
  }
}

namespace Grasshopper.Kernel.Attributes
{
  public class GH_ComponentAttributes : GH_Attributes<IGH_Component>
  {
    protected RectangleF m_innerBounds;
    public GH_ComponentAttributes(IGH_Component component) : base(component) { }
    protected override void Layout() { m_innerBounds = Bounds; }
    public override bool HasInputGrip => false;
    public override bool HasOutputGrip => false;
  }

  public class GH_FloatingParamAttributes : GH_Attributes<IGH_Param>
  {
    public GH_FloatingParamAttributes(IGH_Param param) : base(param) { }
    public override bool HasInputGrip => true;
    public override bool HasOutputGrip => true;
  }

  public class GH_LinkedParamAttributes : GH_Attributes<IGH_Param>
  {
    public GH_LinkedParamAttributes(IGH_Param param, IGH_Attributes parent) : base(param) { Parent = parent; }
    public override bool HasInputGrip => Owner.Kind == GH_ParamKind.input;
    public override bool HasOutputGrip => Owner.Kind == GH_ParamKind.output;
  }
}
