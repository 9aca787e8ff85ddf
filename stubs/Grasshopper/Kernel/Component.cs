// Stand-in for Grasshopper's components (Grasshopper.Kernel): GH_Component with its solve loop, the parameter
// managers and server, IGH_DataAccess and GH_TaskCapableComponent, written from the project's calls.
//
// The solve loop (ComputeData): inputs are collected (CollectData); a non-optional input without data stops the
// solution with a warning; item and list inputs are matched branch by branch (longest list: an input with fewer
// branches repeats its last one), and within a branch item inputs are matched item by item (longest list again);
// tree inputs are handed over whole. SolveInstance runs once per iteration; SetData appends to the output branch of
// the input with the most branches, SetDataList makes one sub-branch per item iteration when a branch iterates
// more than once, SetDataTree merges the tree given. Outputs are then flattened/grafted/simplified/reversed.
using System.Drawing;
using System.Threading.Tasks;
using GH_IO.Serialization;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
  public interface IGH_Component : IGH_ActiveObject, IGH_PreviewObject, IGH_BakeAwareObject
  {
    GH_ComponentParamServer Params { get; }
    GH_DataComparison DataComparison { get; set; }
  }

  public interface IGH_VariableParameterComponent
  {
    bool CanInsertParameter(GH_ParameterSide side, int index);
    bool CanRemoveParameter(GH_ParameterSide side, int index);
    IGH_Param CreateParameter(GH_ParameterSide side, int index);
    bool DestroyParameter(GH_ParameterSide side, int index);
    void VariableParameterMaintenance();
  }

  public class GH_ParamServerEventArgs : EventArgs
  {
    public GH_ParamServerEventArgs(GH_ParameterSide side, int index) { ParameterSide = side; ParameterIndex = index; }
    public GH_ParameterSide ParameterSide { get; }
    public int ParameterIndex { get; }
  }

  public class GH_ComponentParamServer
  {
    readonly IGH_Component m_owner;
    internal GH_ComponentParamServer(IGH_Component owner) { m_owner = owner; }
    public List<IGH_Param> Input { get; } = new List<IGH_Param>();
    public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    public bool RegisterInputParam(IGH_Param new_param) => RegisterInputParam(new_param, Input.Count);
    public bool RegisterInputParam(IGH_Param new_param, int index) => Register(Input, new_param, index, GH_ParamKind.input);
    public bool RegisterOutputParam(IGH_Param new_param) => RegisterOutputParam(new_param, Output.Count);
    public bool RegisterOutputParam(IGH_Param new_param, int index) => Register(Output, new_param, index, GH_ParamKind.output);
    bool Register(List<IGH_Param> list, IGH_Param p, int index, GH_ParamKind kind)
    {
      if (p == null || list.Contains(p)) return false;
      if (p is GH_ActiveObject a) { a.ParamKind = kind; a.OwnerObject = m_owner; }
      list.Insert(Math.Max(0, Math.Min(index, list.Count)), p);
      return true;
    }
    public bool UnregisterInputParameter(IGH_Param param) => UnregisterInputParameter(param, true);
    public bool UnregisterInputParameter(IGH_Param param, bool isolate) { if (!Input.Remove(param)) return false; if (isolate) param.RemoveAllSources(); return true; }
    public bool UnregisterOutputParameter(IGH_Param param) => UnregisterOutputParameter(param, true);
    public bool UnregisterOutputParameter(IGH_Param param, bool isolate)
    {
      if (!Output.Remove(param)) return false;
      if (isolate) foreach (var r in param.Recipients.ToList()) r.RemoveSource(param);
      return true;
    }
    /// <summary>The first nickname made of the given characters (then pairs of them, and so on) that no parameter uses.</summary>
    public static string InventUniqueNickname(string characters, IEnumerable<IGH_Param> existingParameters)
    {
      var used = new HashSet<string>(existingParameters.Select(p => p.NickName), StringComparer.OrdinalIgnoreCase);
      IEnumerable<string> names = characters.Select(c => c.ToString());
      for (int n = 0; n < 4; n++)
      {
        var free = names.FirstOrDefault(x => !used.Contains(x));
        if (free != null) return free;
        names = names.SelectMany(x => characters.Select(c => x + c)).ToList();
      }
      return Guid.NewGuid().ToString("N").Substring(0, 6);
    }
    public void OnParametersChanged() => ParameterChanged?.Invoke(this, new GH_ParamServerEventArgs(GH_ParameterSide.Input, -1));
    public event EventHandler<GH_ParamServerEventArgs> ParameterChanged;
    public event EventHandler<GH_ParamServerEventArgs> ParameterSourcesChanged;
    internal void OnSourcesChanged(IGH_Param p) => ParameterSourcesChanged?.Invoke(this, new GH_ParamServerEventArgs(Input.Contains(p) ? GH_ParameterSide.Input : GH_ParameterSide.Output, Input.Contains(p) ? Input.IndexOf(p) : Output.IndexOf(p)));
  }

  public interface IGH_DataAccess
  {
    int Iteration { get; }
    bool GetData<T>(int index, ref T destination);
    bool GetDataList<T>(int index, List<T> list);
    bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
    bool SetData(int paramIndex, object data);
    bool SetDataList(int paramIndex, System.Collections.IEnumerable data);
    bool SetDataTree(int paramIndex, IGH_DataTree tree);
    bool SetDataTree(int paramIndex, IGH_Structure tree);
    void AbortComponentSolution();
  }

  public abstract class GH_Component : GH_ActiveObject, IGH_Component
  {
    protected GH_Component(string name, string nickname, string description, string category, string subCategory) : base(name, nickname, description, category, subCategory) { Initialise(); }
    void Initialise()
    {
      Params = new GH_ComponentParamServer(this);
      RegisterInputParams(new GH_InputParamManager(this));
      RegisterOutputParams(new GH_OutputParamManager(this));
      PostConstructor();
    }
    protected virtual void PostConstructor() { }

    /// <summary>Adds parameters to a component: each Add* makes the built-in parameter and returns its index.</summary>
    public abstract class GH_ParamManager
    {
      protected readonly GH_Component m_owner;
      internal GH_ParamManager(GH_Component owner) { m_owner = owner; }
      protected abstract List<IGH_Param> List { get; }
      protected abstract void Register(IGH_Param p);
      public int ParamCount => List.Count;
      public IGH_Param this[int index] => List[index];
      public IGH_Param Param(int index) => List[index];
      public void HideParameter(int index) { if (List[index] is IGH_PreviewObject p) p.Hidden = true; }
      public int AddParameter(IGH_Param param) { Register(param); return List.Count - 1; }
      public int AddParameter(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access)
      {
        param.Name = name; param.NickName = nickname; param.Description = description; param.Access = access;
        return AddParameter(param);
      }
      protected int Add<TParam, TGoo>(string name, string nickname, string description, GH_ParamAccess access, System.Collections.IEnumerable defaults)
        where TParam : GH_PersistentParam<TGoo>, new() where TGoo : class, IGH_Goo
      {
        var p = new TParam();
        var index = AddParameter(p, name, nickname, description, access);
        if (defaults != null) { p.SetPersistentData(defaults); p.Optional = true; }
        return index;
      }
      static System.Collections.IEnumerable One(object v) => new[] { v };
      public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_GenericObject, IGH_Goo>(name, nickname, description, access, null);
      public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_String, GH_String>(name, nickname, description, access, null);
      public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default) => Add<Param_String, GH_String>(name, nickname, description, access, One(@default));
      public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Number, GH_Number>(name, nickname, description, access, null);
      public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) => Add<Param_Number, GH_Number>(name, nickname, description, access, One(@default));
      public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Integer, GH_Integer>(name, nickname, description, access, null);
      public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) => Add<Param_Integer, GH_Integer>(name, nickname, description, access, One(@default));
      public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Boolean, GH_Boolean>(name, nickname, description, access, null);
      public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) => Add<Param_Boolean, GH_Boolean>(name, nickname, description, access, One(@default));
      public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Colour, GH_Colour>(name, nickname, description, access, null);
      public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access, Color @default) => Add<Param_Colour, GH_Colour>(name, nickname, description, access, One(@default));
      public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Point, GH_Point>(name, nickname, description, access, null);
      public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access, Rhino.Geometry.Point3d @default) => Add<Param_Point, GH_Point>(name, nickname, description, access, One(@default));
      public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access, Rhino.Geometry.Vector3d @default) => Add<Param_Vector, GH_Vector>(name, nickname, description, access, One(@default));
      public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Plane, GH_Plane>(name, nickname, description, access, null);
      public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access, Rhino.Geometry.Plane @default) => Add<Param_Plane, GH_Plane>(name, nickname, description, access, One(@default));
      public int AddIntervalParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Interval, GH_Interval>(name, nickname, description, access, null);
      public int AddTransformParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Transform, GH_Transform>(name, nickname, description, access, null);
      public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Box, GH_Box>(name, nickname, description, access, null);
      public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Curve, GH_Curve>(name, nickname, description, access, null);
      public int AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Surface, GH_Surface>(name, nickname, description, access, null);
      public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Mesh, GH_Mesh>(name, nickname, description, access, null);
      public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Geometry, IGH_GeometricGoo>(name, nickname, description, access, null);
    }

    public class GH_InputParamManager : GH_ParamManager
    {
      internal GH_InputParamManager(GH_Component owner) : base(owner) { }
      protected override List<IGH_Param> List => m_owner.Params.Input;
      protected override void Register(IGH_Param p) => m_owner.Params.RegisterInputParam(p);
    }

    public class GH_OutputParamManager : GH_ParamManager
    {
      internal GH_OutputParamManager(GH_Component owner) : base(owner) { }
      protected override List<IGH_Param> List => m_owner.Params.Output;
      protected override void Register(IGH_Param p) => m_owner.Params.RegisterOutputParam(p);
    }

    public GH_ComponentParamServer Params { get; private set; }
    public string Message { get; set; }
    public int RunCount { get; private set; }
    /// <summary>
    /// Only stored here: the solve loop always matches inputs by longest list. In Grasshopper,
    /// shortest list and cross reference give other iterations.
    /// </summary>
    public GH_DataComparison DataComparison { get; set; } = GH_DataComparison.LongestList;
    public bool Hidden { get; set; }
    public virtual bool IsPreviewCapable => Params.Output.Any(p => p.IsPreviewCapable);
    /// <summary>Bakeable when an output previews geometry, or an input holds bake-aware data (components that bake what they are given, as exports do).</summary>
    public virtual bool IsBakeCapable => IsPreviewCapable || Params.Input.Any(p => p.VolatileData.AllData(true).OfType<IGH_BakeAwareData>().Any());
    public virtual Rhino.Geometry.BoundingBox ClippingBox
    {
      get
      {
        var b = Rhino.Geometry.BoundingBox.Empty;
        foreach (var p in Params.Output) foreach (var g in p.VolatileData.AllData(true).OfType<IGH_GeometricGoo>()) b.Union(g.Boundingbox);
        return b;
      }
    }
    /// <summary>
    /// Empty in this stub, so no wires are drawn. In Grasshopper the base method draws the preview
    /// of the outputs' geometry.
    /// </summary>
    public virtual void DrawViewportWires(IGH_PreviewArgs args) { }
    /// <summary>
    /// Empty in this stub, so no meshes are drawn. In Grasshopper the base method draws the
    /// outputs' shaded preview.
    /// </summary>
    public virtual void DrawViewportMeshes(IGH_PreviewArgs args) { }
    public virtual void BakeGeometry(Rhino.RhinoDoc doc, List<Guid> obj_ids) => BakeGeometry(doc, null, obj_ids);
    /// <summary>Bakes the outputs' geometry into the document.</summary>
    public virtual void BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, List<Guid> obj_ids)
    {
      foreach (var p in Params.Output)
        foreach (var g in p.VolatileData.AllData(true).OfType<IGH_BakeAwareData>())
          if (g.BakeGeometry(doc, att ?? new Rhino.DocObjects.ObjectAttributes(), out var id)) obj_ids?.Add(id);
    }
    public override void CreateAttributes() { m_attributes = new GH_ComponentAttributes(this); }
    protected abstract void RegisterInputParams(GH_InputParamManager pManager);
    protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
    protected abstract void SolveInstance(IGH_DataAccess DA);
    protected virtual void BeforeSolveInstance() { }
    protected virtual void AfterSolveInstance() { }
    protected virtual void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu) { }
    public override void AppendAdditionalMenuItems(System.Windows.Forms.ToolStripDropDown menu) => AppendAdditionalComponentMenuItems(menu);

    public override void ClearData()
    {
      base.ClearData();
      foreach (var p in Params.Input) p.ClearData();
      foreach (var p in Params.Output) p.ClearData();
    }
    public override void CollectData()
    {
      if (Phase == GH_SolutionPhase.Computed) return;
      foreach (var p in Params.Input) p.CollectData();
      Phase = GH_SolutionPhase.Collected;
    }

    /// <summary>Runs the solution: SolveInstance once per iteration over the matched inputs (see the file's header).</summary>
    public override void ComputeData()
    {
      if (Phase == GH_SolutionPhase.Computed) return;
      if (Phase != GH_SolutionPhase.Collected) CollectData();
      var watch = System.Diagnostics.Stopwatch.StartNew();
      foreach (var p in Params.Output) p.ClearData();
      Phase = GH_SolutionPhase.Computing;
      if (Locked) { Finish(watch); return; }
      bool missing = false;
      foreach (var p in Params.Input)
        if (!p.Optional && p.VolatileDataCount == 0)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter " + p.NickName + " failed to collect data");
          missing = true;
        }
      if (!missing)
      {
        RunCount++;
        BeforeSolveInstance();
        RunIterations();
        AfterSolveInstance();
      }
      Finish(watch);
    }
    void Finish(System.Diagnostics.Stopwatch watch)
    {
      foreach (var p in Params.Output) { (p as IPostProcess)?.PostProcessData(); p.Phase = GH_SolutionPhase.Computed; }
      ProcessorTime = watch.Elapsed.TotalMilliseconds;
      Phase = GH_SolutionPhase.Computed;
    }

    internal override IEnumerable<IGH_DocumentObject> Downstream() => Params.Output.OfType<GH_DocumentObject>().SelectMany(p => p.Downstream());
    internal virtual void RunIterations() => new DataAccess(this).Run(false);
    internal void Solve(IGH_DataAccess da)
    {
      try { SolveInstance(da); }
      catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + (e.InnerException ?? e).Message); }
    }

    public override bool Write(GH_IWriter writer)
    {
      base.Write(writer);
      writer.SetBoolean("Hidden", Hidden);
      if (Message != null) writer.SetString("Message", Message);
      for (int i = 0; i < Params.Input.Count; i++) Params.Input[i].Write(writer.CreateChunk("param_input", i));
      for (int i = 0; i < Params.Output.Count; i++) Params.Output[i].Write(writer.CreateChunk("param_output", i));
      return true;
    }
    public override bool Read(GH_IReader reader)
    {
      base.Read(reader);
      if (reader.ItemExists("Hidden")) Hidden = reader.GetBoolean("Hidden");
      // a variable parameter component gets back the parameters a user added
      if (this is IGH_VariableParameterComponent variable)
      {
        while (reader.ChunkExists("param_input", Params.Input.Count)) Params.RegisterInputParam(variable.CreateParameter(GH_ParameterSide.Input, Params.Input.Count));
        while (reader.ChunkExists("param_output", Params.Output.Count)) Params.RegisterOutputParam(variable.CreateParameter(GH_ParameterSide.Output, Params.Output.Count));
      }
      for (int i = 0; i < Params.Input.Count; i++) { var c = reader.FindChunk("param_input", i); if (c != null) Params.Input[i].Read(c); }
      for (int i = 0; i < Params.Output.Count; i++) { var c = reader.FindChunk("param_output", i); if (c != null) Params.Output[i].Read(c); }
      return true;
    }

    /// <summary>The data access of one solution: walks the iterations and routes inputs and outputs.</summary>
    internal sealed class DataAccess : IGH_DataAccess
    {
      readonly GH_Component m_owner;
      bool m_abort, m_discardOutputs;
      int m_branch, m_item, m_itemCount;
      GH_Path m_masterPath = new GH_Path(0);
      public DataAccess(GH_Component owner) { m_owner = owner; }
      public int Iteration { get; private set; }
      List<IGH_Param> In => m_owner.Params.Input;
      List<IGH_Param> Out => m_owner.Params.Output;

      /// <summary>Runs SolveInstance for every iteration; with discardOutputs the Set* calls are ignored (a pre-solve pass).</summary>
      public void Run(bool discardOutputs)
      {
        m_discardOutputs = discardOutputs; Iteration = 0; m_abort = false;
        var matched = In.Where(p => p.Access != GH_ParamAccess.tree).ToList();
        int branches = matched.Count == 0 ? 1 : matched.Max(p => Math.Max(1, p.VolatileData.PathCount));
        var master = matched.FirstOrDefault(p => p.VolatileData.PathCount == branches);
        for (int b = 0; b < branches && !m_abort; b++)
        {
          m_branch = b;
          m_masterPath = master != null ? master.VolatileData.get_Path(b) : new GH_Path(0);
          var itemInputs = matched.Where(p => p.Access == GH_ParamAccess.item).ToList();
          if (itemInputs.Any(p => !p.Optional && Branch(p).Count == 0)) continue;
          m_itemCount = Math.Max(1, itemInputs.Count == 0 ? 1 : itemInputs.Max(p => Branch(p).Count));
          for (int i = 0; i < m_itemCount && !m_abort; i++)
          {
            m_item = i;
            m_owner.Solve(this);
            Iteration++;
          }
        }
      }

      System.Collections.IList Branch(IGH_Param p)
      {
        var s = p.VolatileData;
        if (s.PathCount == 0) return new List<IGH_Goo>();
        return s.get_Branch(Math.Min(m_branch, s.PathCount - 1));
      }
      IGH_Goo Item(IGH_Param p)
      {
        var b = Branch(p);
        return b.Count == 0 ? null : b[Math.Min(m_item, b.Count - 1)] as IGH_Goo;
      }

      public bool GetData<T>(int index, ref T destination)
      {
        if (index < 0 || index >= In.Count) { m_owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input parameter index [" + index + "] too high or too low for Component " + m_owner.Name); return false; }
        var goo = Item(In[index]);
        if (goo == null) return false;
        if (!GooCast.TryCast(goo, out T value)) { m_owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid cast: " + goo.TypeName + " » " + typeof(T).Name); return false; }
        destination = value;
        return true;
      }
      public bool GetDataList<T>(int index, List<T> list)
      {
        if (list == null) throw new ArgumentNullException(nameof(list));
        var b = Branch(In[index]);
        if (b.Count == 0) return false;
        foreach (var o in b)
        {
          if (o is IGH_Goo goo && GooCast.TryCast(goo, out T value)) list.Add(value);
          else if (o != null) m_owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid cast: " + ((IGH_Goo)o).TypeName + " » " + typeof(T).Name);
        }
        return true;
      }
      public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
      {
        var s = In[index].VolatileData;
        if (s is GH_Structure<T> same) { tree = same; return true; }
        tree = new GH_Structure<T>();
        for (int p = 0; p < s.PathCount; p++)
        {
          var path = s.get_Path(p); tree.EnsurePath(path);
          foreach (var o in s.get_Branch(p))
          {
            if (o == null) { tree.Append(default, path); continue; }
            if (GooCast.TryCast((IGH_Goo)o, out T value)) tree.Append(value, path);
            else m_owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid cast: " + ((IGH_Goo)o).TypeName + " » " + typeof(T).Name);
          }
        }
        return true;
      }

      public bool SetData(int paramIndex, object data)
      {
        if (m_discardOutputs) return true;
        if (paramIndex < 0 || paramIndex >= Out.Count) return false;
        var p = Out[paramIndex];
        var count = p.VolatileData.get_Branch(m_masterPath)?.Count ?? 0;
        p.AddVolatileData(m_masterPath, count, data);
        return true;
      }
      public bool SetDataList(int paramIndex, System.Collections.IEnumerable data)
      {
        if (m_discardOutputs) return true;
        if (paramIndex < 0 || paramIndex >= Out.Count) return false;
        var path = m_itemCount > 1 ? m_masterPath.AppendElement(m_item) : m_masterPath;
        Out[paramIndex].AddVolatileDataList(path, data ?? new object[0]);
        return true;
      }
      public bool SetDataTree(int paramIndex, IGH_DataTree tree) => SetTree(paramIndex, tree as IPathItems);
      public bool SetDataTree(int paramIndex, IGH_Structure tree) => SetTree(paramIndex, tree as IPathItems);
      bool SetTree(int paramIndex, IPathItems tree)
      {
        if (m_discardOutputs) return true;
        if (paramIndex < 0 || paramIndex >= Out.Count || tree == null) return false;
        foreach (var (path, items) in tree.Items) Out[paramIndex].AddVolatileDataList(path, items.ToList());
        return true;
      }
      public void AbortComponentSolution() => m_abort = true;
    }
  }

  /// <summary>How an input item reaches the type SolveInstance asks for.</summary>
  internal static class GooCast
  {
    public static bool TryCast<T>(IGH_Goo goo, out T value)
    {
      value = default;
      if (goo == null) return false;
      if (goo is T t) { value = t; return true; }
      if (goo.CastTo(out value)) return true;
      var raw = goo.ScriptVariable();
      if (raw is T r) { value = r; return true; }
      if (typeof(IGH_Goo).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && !typeof(T).IsInterface && typeof(T).GetConstructor(Type.EmptyTypes) != null)
      {
        var target = (IGH_Goo)Activator.CreateInstance(typeof(T));
        if (target.CastFrom(goo) || target.CastFrom(raw)) { value = (T)target; return true; }
      }
      if (typeof(T) == typeof(IGH_Goo)) { value = (T)goo; return true; }
      return false;
    }
  }

  /// <summary>A component that can run its iterations as tasks: a first pass (InPreSolve) starts them, all are awaited,
  /// then a second pass reads their results in iteration order with GetSolveResults and sets the outputs.</summary>
  public abstract class GH_TaskCapableComponent<T> : GH_Component
  {
    protected GH_TaskCapableComponent(string name, string nickname, string description, string category, string subCategory) : base(name, nickname, description, category, subCategory) { }
    protected List<Task<T>> TaskList { get; } = new List<Task<T>>();
    protected bool InPreSolve { get; set; }
    public bool UseTasks { get; set; } = true;
    int m_solveIndex;
    protected bool GetSolveResults(IGH_DataAccess DA, out T result)
    {
      result = default;
      if (InPreSolve || m_solveIndex >= TaskList.Count) return false;
      var task = TaskList[m_solveIndex++];
      result = task.Result;
      return true;
    }
    internal override void RunIterations()
    {
      TaskList.Clear(); m_solveIndex = 0;
      if (UseTasks)
      {
        InPreSolve = true;
        new DataAccess(this).Run(true);
        InPreSolve = false;
        try { Task.WaitAll(TaskList.ToArray()); } catch (AggregateException) { }
      }
      new DataAccess(this).Run(false);
      TaskList.Clear();
    }
  }
}
