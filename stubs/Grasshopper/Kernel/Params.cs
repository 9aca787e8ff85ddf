// Stand-in for Grasshopper's parameters (Grasshopper.Kernel, Grasshopper.Kernel.Parameters): a parameter collects its
// volatile data from its sources (cast to its type) or from its persistent data, applies flatten/graft/simplify/reverse
// and hands it to its component; written from the project's calls.
using System.Drawing;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
  public interface IGH_Param : IGH_ActiveObject
  {
    Type Type { get; }
    string TypeName { get; }
    GH_ParamKind Kind { get; }
    GH_ParamAccess Access { get; set; }
    bool Optional { get; set; }
    GH_DataMapping DataMapping { get; set; }
    IList<IGH_Param> Sources { get; }
    IList<IGH_Param> Recipients { get; }
    int SourceCount { get; }
    IGH_Structure VolatileData { get; }
    int VolatileDataCount { get; }
    void AddSource(IGH_Param source);
    void RemoveSource(IGH_Param source);
    void RemoveAllSources();
    void AddVolatileData(GH_Path path, int index, object data);
    void AddVolatileDataList(GH_Path path, System.Collections.IEnumerable list);
    bool AddVolatileDataTree(IGH_Structure tree);
    bool IsPreviewCapable { get; }
  }

  internal interface IPostProcess { void PostProcessData(); }

  public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param, IPostProcess where T : class, IGH_Goo
  {
    protected GH_Structure<T> m_data = new GH_Structure<T>();
    readonly List<IGH_Param> m_sources = new List<IGH_Param>();
    readonly List<IGH_Param> m_recipients = new List<IGH_Param>();
    protected GH_Param(IGH_InstanceDescription tag) : base(tag) { }
    protected GH_Param(string name, string nickname, string description, string category, string subcategory, GH_ParamAccess access) : base(name, nickname, description, category, subcategory) { Access = access; }
    public Type Type => typeof(T);
    public virtual string TypeName => typeof(T).Name.Replace("GH_", "");
    public GH_ParamKind Kind => ParamKind;
    public GH_ParamAccess Access { get; set; }
    public bool Optional { get; set; }
    public GH_DataMapping DataMapping { get; set; }
    public bool Reverse { get; set; }
    public bool Simplify { get; set; }
    public virtual GH_ParamData DataType => SourceCount > 0 ? GH_ParamData.remote : GH_ParamData.@void;
    public IList<IGH_Param> Sources => m_sources;
    public IList<IGH_Param> Recipients => m_recipients;
    public int SourceCount => m_sources.Count;
    public GH_Structure<T> VolatileData => m_data;
    IGH_Structure IGH_Param.VolatileData => m_data;
    public int VolatileDataCount => m_data.DataCount;
    public virtual bool IsPreviewCapable => false;
    public override void CreateAttributes() { m_attributes = OwnerObject != null ? new GH_LinkedParamAttributes(this, OwnerObject.Attributes) : (IGH_Attributes)new GH_FloatingParamAttributes(this); }
    public override GH_Document OnPingDocument() => OwnerObject?.OnPingDocument() ?? base.OnPingDocument();

    public void AddSource(IGH_Param source) => AddSource(source, m_sources.Count);
    public void AddSource(IGH_Param source, int index)
    {
      if (source == null || m_sources.Contains(source)) return;
      m_sources.Insert(Math.Min(index, m_sources.Count), source);
      if (!source.Recipients.Contains(this)) source.Recipients.Add(this);
      SourcesChanged();
    }
    public void RemoveSource(IGH_Param source) { if (m_sources.Remove(source)) { source.Recipients.Remove(this); SourcesChanged(); } }
    void SourcesChanged() { OnObjectChanged(GH_ObjectEventType.Sources); (OwnerObject as IGH_Component)?.Params.OnSourcesChanged(this); }
    public void RemoveAllSources() { foreach (var s in m_sources.ToList()) RemoveSource(s); }

    public override void ClearData() { base.ClearData(); m_data.Clear(); }
    internal override IEnumerable<IGH_DocumentObject> Downstream() =>
      m_recipients.Select(r => (r as GH_ActiveObject)?.OwnerObject ?? r).Concat(ParamKind == GH_ParamKind.input && OwnerObject != null ? new[] { OwnerObject } : Enumerable.Empty<IGH_DocumentObject>());

    /// <summary>Collects from the sources (their data cast to T) or, with none, from the local data; then post-processes.</summary>
    public override void CollectData()
    {
      if (Phase == GH_SolutionPhase.Collected || Phase == GH_SolutionPhase.Computed) return;
      m_data.Clear();
      Phase = GH_SolutionPhase.Collecting;
      if (m_sources.Count > 0)
      {
        foreach (var source in m_sources)
        {
          if (source.Phase != GH_SolutionPhase.Computed && source.Phase != GH_SolutionPhase.Collected)
          {
            if ((source as GH_ActiveObject)?.OwnerObject is IGH_ActiveObject owner) { owner.CollectData(); owner.ComputeData(); }
            else { source.CollectData(); source.ComputeData(); }
          }
          var tree = source.VolatileData;
          for (int p = 0; p < tree.PathCount; p++)
          {
            var path = tree.get_Path(p);
            m_data.EnsurePath(path);
            foreach (var item in tree.get_Branch(p)) m_data.Append(Convert(item as IGH_Goo), path);
          }
        }
      }
      else CollectLocalData();
      PostProcessData();
      Phase = GH_SolutionPhase.Collected;
      OnVolatileDataCollected();
    }
    protected virtual void CollectLocalData() { }
    protected virtual void OnVolatileDataCollected() { }
    public override void ComputeData() { if (Phase == GH_SolutionPhase.Collected) Phase = GH_SolutionPhase.Computed; }

    /// <summary>Applies this parameter's data mapping, simplification and reversal.</summary>
    void IPostProcess.PostProcessData() => PostProcessData();
    public virtual void PostProcessData()
    {
      if (DataMapping == GH_DataMapping.Flatten) m_data.Flatten(new GH_Path(0));
      else if (DataMapping == GH_DataMapping.Graft) m_data.Graft(GH_GraftMode.GraftAll);
      if (Simplify) m_data.Simplify(GH_SimplifyMode.CollapseAllOverlaps);
      if (Reverse) m_data.Reverse();
    }

    /// <summary>A goo of this parameter's type: the item itself, its cast, or null with an error message.</summary>
    internal T Convert(object data)
    {
      if (data == null) return null;
      if (data is T t) return t;
      var cast = PreferredCast(data is IGH_Goo g ? g.ScriptVariable() : data);
      if (cast != null) return cast;
      if (data is IGH_Goo goo && goo.CastTo(out T viaTo)) return viaTo;
      if (!typeof(T).IsAbstract && !typeof(T).IsInterface && typeof(T).GetConstructor(Type.EmptyTypes) != null)
      {
        var target = (T)Activator.CreateInstance(typeof(T));
        if (target.CastFrom(data)) return target;
        if (data is IGH_Goo inner && target.CastFrom(inner.ScriptVariable())) return target;
      }
      if (typeof(T) == typeof(IGH_Goo)) return (T)GooConvert.ToGoo(data);
      if (typeof(T) == typeof(IGH_GeometricGoo) && GooConvert.ToGoo(data) is IGH_GeometricGoo geo) return (T)(object)geo;
      AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data conversion failed from " + (data is IGH_Goo d ? d.TypeName : data.GetType().Name) + " to " + TypeName);
      return null;
    }
    protected virtual T PreferredCast(object data) => null;

    public void AddVolatileData(GH_Path path, int index, object data) => m_data.Insert(Convert(data), path, index);
    public void AddVolatileDataList(GH_Path path, System.Collections.IEnumerable list) { m_data.EnsurePath(path); foreach (var o in list) m_data.Append(Convert(o), path); }
    public bool AddVolatileDataTree(IGH_Structure tree)
    {
      for (int p = 0; p < tree.PathCount; p++) AddVolatileDataList(tree.get_Path(p), tree.get_Branch(p));
      return true;
    }

    public override bool Write(GH_IWriter writer)
    {
      base.Write(writer);
      writer.SetInt32("Mapping", (int)DataMapping);
      writer.SetBoolean("Optional", Optional);
      if (Reverse) writer.SetBoolean("Reverse", true);
      if (Simplify) writer.SetBoolean("Simplify", true);
      for (int i = 0; i < m_sources.Count; i++) writer.SetGuid("Source", i, m_sources[i].InstanceGuid);
      return true;
    }
    /// <summary>
    /// Source ids that Write stores under "Source" are not read back here, so a parameter read from
    /// an archive starts with no sources. Grasshopper reads those ids and reconnects the wires once
    /// the whole document has loaded.
    /// </summary>
    public override bool Read(GH_IReader reader)
    {
      base.Read(reader);
      if (reader.ItemExists("Mapping")) DataMapping = (GH_DataMapping)reader.GetInt32("Mapping");
      if (reader.ItemExists("Optional")) Optional = reader.GetBoolean("Optional");
      if (reader.ItemExists("Reverse")) Reverse = reader.GetBoolean("Reverse");
      if (reader.ItemExists("Simplify")) Simplify = reader.GetBoolean("Simplify");
      return true;
    }
  }

  /// <summary>A parameter that keeps its own data when it has no sources.</summary>
  public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
  {
    GH_Structure<T> m_persistent = new GH_Structure<T>();
    protected GH_PersistentParam(IGH_InstanceDescription tag) : base(tag) { }
    protected GH_PersistentParam(string name, string nickname, string description, string category, string subcategory) : base(name, nickname, description, category, subcategory, GH_ParamAccess.item) { }
    public GH_Structure<T> PersistentData => m_persistent;
    public int PersistentDataCount => m_persistent.DataCount;
    public override GH_ParamData DataType => SourceCount > 0 ? GH_ParamData.remote : m_persistent.IsEmpty ? GH_ParamData.@void : GH_ParamData.local;
    protected override void CollectLocalData()
    {
      for (int p = 0; p < m_persistent.PathCount; p++)
      {
        var path = m_persistent.get_Path(p);
        m_data.EnsurePath(path);
        foreach (T item in m_persistent.get_Branch(p)) m_data.Append(item == null ? null : (T)item.Duplicate(), path);
      }
    }
    public void SetPersistentData(params object[] values) => SetPersistentData((System.Collections.IEnumerable)values);
    public void SetPersistentData(System.Collections.IEnumerable values)
    {
      m_persistent.Clear();
      var path = new GH_Path(0); m_persistent.EnsurePath(path);
      foreach (var v in values) { var goo = Convert(v); if (goo != null) m_persistent.Append(goo, path); }
      OnObjectChanged(GH_ObjectEventType.PersistentData);
    }
    public void SetPersistentData(GH_Structure<T> data) { m_persistent = data.Duplicate(); OnObjectChanged(GH_ObjectEventType.PersistentData); }
    protected abstract GH_GetterResult Prompt_Singular(ref T value);
    protected abstract GH_GetterResult Prompt_Plural(ref List<T> values);
    protected virtual void Menu_AppendPromptOne(ToolStripDropDown menu) { }
    protected virtual void Menu_AppendPromptMore(ToolStripDropDown menu) { }
    public override bool Write(GH_IWriter writer)
    {
      base.Write(writer);
      if (m_persistent.IsEmpty) return true;
      var chunk = writer.CreateChunk("PersistentData");
      for (int p = 0; p < m_persistent.PathCount; p++)
      {
        var branch = chunk.CreateChunk("Branch", p);
        branch.SetString("Path", m_persistent.get_Path(p).ToString());
        var items = m_persistent.get_Branch(p);
        for (int i = 0; i < items.Count; i++)
        {
          var item = branch.CreateChunk("Item", i);
          if (items[i] is T goo) { item.SetString("TypeName", goo.GetType().AssemblyQualifiedName); goo.Write(item); }
        }
      }
      return true;
    }
    public override bool Read(GH_IReader reader)
    {
      base.Read(reader);
      var chunk = reader.FindChunk("PersistentData");
      if (chunk == null) return true;
      m_persistent.Clear();
      foreach (var branch in chunk.Chunks)
      {
        GH_Path.TryParse(branch.GetString("Path"), out var path);
        m_persistent.EnsurePath(path);
        foreach (var item in branch.Chunks)
        {
          var type = item.ItemExists("TypeName") ? System.Type.GetType(item.GetString("TypeName")) : null;
          if (type == null) { m_persistent.Append(null, path); continue; }
          var goo = (T)Activator.CreateInstance(type); goo.Read(item); m_persistent.Append(goo, path);
        }
      }
      return true;
    }
  }
}

namespace Grasshopper.Kernel.Parameters
{
  /// <summary>Shared body of the built-in parameters: a persistent parameter of one goo type under a fixed id.</summary>
  public abstract class GH_BuiltInParam<T> : GH_PersistentParam<T> where T : class, IGH_Goo
  {
    protected GH_BuiltInParam(string name, string nickname, string description) : base(new GH_InstanceDescription(name, nickname, description, "Params", "Primitive")) { }
    /// <summary>
    /// The id is derived from the type name, so it differs from the fixed ids Grasshopper assigns
    /// its own parameters. A file saved by Grasshopper that refers to a built-in parameter by its
    /// real id will not match these ids or be created by EmitBuiltIn.
    /// </summary>
    public override Guid ComponentGuid => GH_StandIn.NameGuid("Grasshopper.Kernel.Parameters." + GetType().Name);
    /// <summary>
    /// Both prompts return cancel immediately and leave the value untouched. Grasshopper's own
    /// parameters instead ask the user to pick or type values in Rhino.
    /// </summary>
    protected override GH_GetterResult Prompt_Singular(ref T value) => GH_GetterResult.cancel;
    protected override GH_GetterResult Prompt_Plural(ref List<T> values) => GH_GetterResult.cancel;
  }

  public class Param_GenericObject : GH_BuiltInParam<IGH_Goo>
  {
    public Param_GenericObject() : base("Data", "D", "Contains a collection of generic data") { }
   
    public override string TypeName => "Generic Data";
  }
  public class Param_Number : GH_BuiltInParam<GH_Number> { public Param_Number() : base("Number", "Num", "Contains a collection of floating point numbers") { } }
  public class Param_Integer : GH_BuiltInParam<GH_Integer> { public Param_Integer() : base("Integer", "Int", "Contains a collection of integer numbers") { } }
  public class Param_Boolean : GH_BuiltInParam<GH_Boolean> { public Param_Boolean() : base("Boolean", "Bool", "Contains a collection of boolean values") { } }
  public class Param_String : GH_BuiltInParam<GH_String> { public Param_String() : base("Text", "Txt", "Contains a collection of text fragments") { } }
  public class Param_FilePath : GH_BuiltInParam<GH_String> { public Param_FilePath() : base("File Path", "File", "Contains a collection of file paths") { } }
  public class Param_Colour : GH_BuiltInParam<GH_Colour> { public Param_Colour() : base("Colour", "Col", "Contains a collection of RGB colours") { } }
  public class Param_Time : GH_BuiltInParam<GH_Time> { public Param_Time() : base("Time", "Time", "Contains a collection of times") { } }
  public class Param_Guid : GH_BuiltInParam<GH_Guid> { public Param_Guid() : base("Guid", "ID", "Contains a collection of Guids") { } }
  public class Param_Complex : GH_BuiltInParam<GH_ComplexNumber> { public Param_Complex() : base("Complex", "C", "Contains a collection of complex numbers") { } }
  public class Param_Interval : GH_BuiltInParam<GH_Interval> { public Param_Interval() : base("Domain", "Dom", "Contains a collection of numeric domains") { } }
  public class Param_Interval2D : GH_BuiltInParam<GH_Interval2D> { public Param_Interval2D() : base("Domain²", "Dom²", "Contains a collection of two-dimensional domains") { } }
  public class Param_Transform : GH_BuiltInParam<GH_Transform> { public Param_Transform() : base("Transform", "X", "Contains a collection of transformations") { } }
  public class Param_Matrix : GH_BuiltInParam<GH_Matrix> { public Param_Matrix() : base("Matrix", "M", "Contains a collection of matrices") { } }
  public class Param_StructurePath : GH_BuiltInParam<GH_StructurePath> { public Param_StructurePath() : base("Path", "P", "Contains a collection of data tree paths") { } }
  public class Param_Material : GH_BuiltInParam<GH_Material> { public Param_Material() : base("Material", "Mat", "Contains a collection of materials") { } }
  public class Param_OGLShader : GH_BuiltInParam<GH_Material> { public Param_OGLShader() : base("Colour", "Shader", "Contains a collection of display materials") { } }
  public class Param_Point : GH_BuiltInParam<GH_Point> { public Param_Point() : base("Point", "Pt", "Contains a collection of three-dimensional points") { } public override bool IsPreviewCapable => true; }
  public class Param_Vector : GH_BuiltInParam<GH_Vector> { public Param_Vector() : base("Vector", "Vec", "Contains a collection of three-dimensional vectors") { } }
  public class Param_Plane : GH_BuiltInParam<GH_Plane> { public Param_Plane() : base("Plane", "Pln", "Contains a collection of three-dimensional axis-systems") { } public override bool IsPreviewCapable => true; }
  public class Param_Line : GH_BuiltInParam<GH_Line> { public Param_Line() : base("Line", "Ln", "Contains a collection of line segments") { } public override bool IsPreviewCapable => true; }
  public class Param_Circle : GH_BuiltInParam<GH_Circle> { public Param_Circle() : base("Circle", "C", "Contains a collection of circles") { } public override bool IsPreviewCapable => true; }
  public class Param_Arc : GH_BuiltInParam<GH_Arc> { public Param_Arc() : base("Arc", "Arc", "Contains a collection of arcs") { } public override bool IsPreviewCapable => true; }
  public class Param_Rectangle : GH_BuiltInParam<GH_Rectangle> { public Param_Rectangle() : base("Rectangle", "Rec", "Contains a collection of rectangles") { } public override bool IsPreviewCapable => true; }
  public class Param_Box : GH_BuiltInParam<GH_Box> { public Param_Box() : base("Box", "Box", "Contains a collection of boxes") { } public override bool IsPreviewCapable => true; }
  public class Param_Curve : GH_BuiltInParam<GH_Curve> { public Param_Curve() : base("Curve", "Crv", "Contains a collection of generic curves") { } public override bool IsPreviewCapable => true; }
  public class Param_Surface : GH_BuiltInParam<GH_Surface> { public Param_Surface() : base("Surface", "Srf", "Contains a collection of generic surfaces") { } public override bool IsPreviewCapable => true; }
  public class Param_Brep : GH_BuiltInParam<GH_Brep> { public Param_Brep() : base("Brep", "B", "Contains a collection of Breps (Boundary REPresentations)") { } public override bool IsPreviewCapable => true; }
  public class Param_Mesh : GH_BuiltInParam<GH_Mesh> { public Param_Mesh() : base("Mesh", "M", "Contains a collection of polygon meshes") { } public override bool IsPreviewCapable => true; }
  public class Param_SubD : GH_BuiltInParam<GH_SubD> { public Param_SubD() : base("SubD", "SubD", "Contains a collection of SubDs") { } public override bool IsPreviewCapable => true; }
  public class Param_Geometry : GH_BuiltInParam<IGH_GeometricGoo> { public Param_Geometry() : base("Geometry", "Geo", "Contains a collection of generic geometry") { } public override bool IsPreviewCapable => true; }
}
