// Stand-in for Grasshopper's document and application objects (Grasshopper.Kernel, Grasshopper): GH_Document with
// its objects, events and solutions; the document and component servers (including loading a .gha as Grasshopper
// does); GH_AssemblyInfo/GH_AssemblyPriority; and Grasshopper.Instances. There is no editor window: the canvas and
// editor are plain objects a host sets (Instances.ActiveCanvas, Instances.DocumentEditor).
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel
{
  public class GH_DocObjectEventArgs : EventArgs
  {
    public GH_DocObjectEventArgs(GH_Document document, IEnumerable<IGH_DocumentObject> objects) { Document = document; Objects = objects.ToList().AsReadOnly(); }
    public GH_Document Document { get; }
    public System.Collections.ObjectModel.ReadOnlyCollection<IGH_DocumentObject> Objects { get; }
  }

  public class GH_SolutionEventArgs : EventArgs
  {
    public GH_SolutionEventArgs(GH_Document document, TimeSpan duration) { Document = document; Duration = duration; }
    public GH_Document Document { get; }
    public TimeSpan Duration { get; }
  }

  public enum GH_SolutionState { Unknown = 0, Busy = 1, Finished = 2 }

  public class GH_Document : GH_IO.GH_ISerializable
  {
    readonly List<IGH_DocumentObject> m_objects = new List<IGH_DocumentObject>();
    readonly List<(int delay, GH_ScheduleDelegate callback)> m_scheduled = new List<(int, GH_ScheduleDelegate)>();
    public GH_Document() { DocumentID = Guid.NewGuid(); UndoServer = new Undo.GH_UndoServer(this); UndoUtil = new Undo.GH_UndoUtil(this); }
    public Undo.GH_UndoServer UndoServer { get; }
    public Undo.GH_UndoUtil UndoUtil { get; }
    public Guid DocumentID { get; private set; }
    public string FilePath { get; set; }
    public string DisplayName => FilePath == null ? "unnamed" : System.IO.Path.GetFileNameWithoutExtension(FilePath);
    public bool Enabled { get; set; } = true;
    public bool IsModified { get; set; }
    public GH_SolutionState SolutionState { get; private set; } = GH_SolutionState.Unknown;
    public int SolutionDepth { get; private set; }
    public bool AbortRequested { get; private set; }
    public GH_SettingsServer ValueTable { get; } = new GH_SettingsServer("ValueTable");
    public System.Collections.ObjectModel.ReadOnlyCollection<IGH_DocumentObject> Objects => m_objects.AsReadOnly();
    public int ObjectCount => m_objects.Count;
    public IEnumerable<IGH_ActiveObject> ActiveObjects() => m_objects.OfType<IGH_ActiveObject>();
    public void Modified() => IsModified = true;

    public delegate void ObjectsAddedEventHandler(object sender, GH_DocObjectEventArgs e);
    public delegate void ObjectsDeletedEventHandler(object sender, GH_DocObjectEventArgs e);
    public delegate void SolutionStartEventHandler(object sender, GH_SolutionEventArgs e);
    public delegate void SolutionEndEventHandler(object sender, GH_SolutionEventArgs e);
    public delegate void GH_ScheduleDelegate(GH_Document doc);
    public event ObjectsAddedEventHandler ObjectsAdded;
    public event ObjectsDeletedEventHandler ObjectsDeleted;
    public event SolutionStartEventHandler SolutionStart;
    public event SolutionEndEventHandler SolutionEnd;

    public bool AddObject(IGH_DocumentObject docObject, bool update) => AddObject(docObject, update, m_objects.Count);
    public bool AddObject(IGH_DocumentObject docObject, bool update, int index)
    {
      if (docObject == null || m_objects.Contains(docObject)) return false;
      if (FindObject(docObject.InstanceGuid, true) != null) docObject.NewInstanceGuid();
      m_objects.Insert(Math.Max(0, Math.Min(index, m_objects.Count)), docObject);
      if (docObject.Attributes == null) docObject.CreateAttributes();
      docObject.AddedToDocument(this);
      IsModified = true;
      ObjectsAdded?.Invoke(this, new GH_DocObjectEventArgs(this, new[] { docObject }));
      if (update) NewSolution(false);
      return true;
    }
    public bool RemoveObject(IGH_DocumentObject obj, bool updateSolution) => RemoveObjects(new[] { obj }, updateSolution) == 1;
    public int RemoveObjects(IEnumerable<IGH_DocumentObject> objs, bool update)
    {
      var removed = objs.Where(o => o != null && m_objects.Remove(o)).ToList();
      foreach (var o in removed)
      {
        if (o is IGH_Component c) { foreach (var p in c.Params.Input) p.RemoveAllSources(); foreach (var p in c.Params.Output) foreach (var r in p.Recipients.ToList()) r.RemoveSource(p); }
        if (o is IGH_Param param) { param.RemoveAllSources(); foreach (var r in param.Recipients.ToList()) r.RemoveSource(param); }
        o.RemovedFromDocument(this);
      }
      if (removed.Count > 0) { IsModified = true; ObjectsDeleted?.Invoke(this, new GH_DocObjectEventArgs(this, removed)); }
      if (update && removed.Count > 0) NewSolution(false);
      return removed.Count;
    }
    public IGH_DocumentObject FindObject(Guid id, bool topLevelOnly)
    {
      foreach (var o in m_objects)
      {
        if (o.InstanceGuid == id) return o;
        if (!topLevelOnly && o is IGH_Component c) { var p = c.Params.Input.Concat(c.Params.Output).FirstOrDefault(x => x.InstanceGuid == id); if (p != null) return p; }
      }
      return null;
    }

    /// <summary>Expires (optionally all objects) and recomputes every active object in order, sources first.</summary>
    public void NewSolution(bool expireAllObjects)
    {
      if (!Enabled || SolutionState == GH_SolutionState.Busy) return;
      SolutionState = GH_SolutionState.Busy; AbortRequested = false; SolutionDepth++;
      var watch = System.Diagnostics.Stopwatch.StartNew();
      try
      {
        SolutionStart?.Invoke(this, new GH_SolutionEventArgs(this, TimeSpan.Zero));
        if (expireAllObjects) foreach (var o in ActiveObjects().ToList()) o.ClearData();
        // Every active object is collected and computed on each solution, in the order the
        // document holds them, whether or not it was expired. Grasshopper's solver recomputes only
        // expired objects.
        foreach (var o in ActiveObjects().ToList())
        {
          if (AbortRequested) break;
          o.CollectData(); o.ComputeData();
        }
      }
      finally { SolutionState = GH_SolutionState.Finished; SolutionDepth--; }
      SolutionEnd?.Invoke(this, new GH_SolutionEventArgs(this, watch.Elapsed));
      RunScheduled();
    }
    public void ExpireSolution() { foreach (var o in ActiveObjects()) o.ClearData(); }
    /// <summary>Runs the callback and a new solution after the delay; scheduled during a solution, it runs when that ends.</summary>
    public void ScheduleSolution(int delay) => ScheduleSolution(delay, null);
    public void ScheduleSolution(int delay, GH_ScheduleDelegate callback)
    {
      lock (m_scheduled) m_scheduled.Add((delay, callback));
      if (SolutionState != GH_SolutionState.Busy) RunScheduled();
    }
    void RunScheduled()
    {
      (int delay, GH_ScheduleDelegate callback)[] pending;
      lock (m_scheduled) { pending = m_scheduled.ToArray(); m_scheduled.Clear(); }
      if (pending.Length == 0) return;
      var delay = pending.Max(p => p.delay);
      // The sleep blocks the calling thread for the longest requested delay. Grasshopper's
      // ScheduleSolution returns at once and starts the solution later from a timer.
      if (delay > 0) System.Threading.Thread.Sleep(delay);
      foreach (var p in pending) p.callback?.Invoke(this);
      NewSolution(false);
    }

    /// <summary>Writes the document as Grasshopper writes a definition: its id, its value table and its objects (each with
    /// its component guid and its own state, which holds its parameters' sources).</summary>
    public bool Write(GH_IWriter writer)
    {
      writer.SetGuid("DocumentID", DocumentID);
      ValueTable.Write(writer.CreateChunk("ValueTable"));
      var objects = writer.CreateChunk("DefinitionObjects");
      for (int i = 0; i < m_objects.Count; i++)
      {
        var chunk = objects.CreateChunk("Object", i);
        chunk.SetGuid("GUID", m_objects[i].ComponentGuid);
        chunk.SetString("Name", m_objects[i].Name ?? string.Empty);
        m_objects[i].Write(chunk.CreateChunk("Container"));
      }
      return true;
    }

    /// <summary>Reads a written definition into this document: each object made from its component guid (by the loaded
    /// libraries, or Grasshopper's own objects), read and added, then the wires from the sources its parameters name
    /// (restored as Grasshopper reads them, without the events of a wire drawn by a user).</summary>
    public bool Read(GH_IReader reader)
    {
      if (reader.ItemExists("DocumentID")) DocumentID = reader.GetGuid("DocumentID");
      var values = reader.FindChunk("ValueTable");
      if (values != null) ValueTable.Read(values);
      var read = new List<(IGH_DocumentObject obj, GH_IReader chunk)>();
      foreach (var chunk in reader.FindChunk("DefinitionObjects")?.Chunks ?? new List<GH_IReader>())
      {
        var id = chunk.GetGuid("GUID");
        var obj = Instances.ComponentServer.EmitObject(id) ?? GH_StandIn.EmitBuiltIn(id);
        if (obj == null) continue;
        var container = chunk.FindChunk("Container");
        obj.CreateAttributes();
        obj.Read(container);
        read.Add((obj, container));
      }
      foreach (var (obj, _) in read) AddObject(obj, false);
      void Wire(IGH_Param param, GH_IReader chunk)
      {
        for (int i = 0; chunk != null && chunk.ItemExists("Source", i); i++)
          if (FindObject(chunk.GetGuid("Source", i), false) is IGH_Param source) { param.Sources.Add(source); source.Recipients.Add(param); }
      }
      foreach (var (obj, chunk) in read)
      {
        if (obj is IGH_Param param) Wire(param, chunk);
        if (obj is IGH_Component component)
          for (int i = 0; i < component.Params.Input.Count; i++) Wire(component.Params.Input[i], chunk.FindChunk("param_input", i));
      }
      IsModified = false;
      return true;
    }

  }

  /// <summary>Saves a document to a file and opens one, as Grasshopper's File > Save and Open (the stand-in's archive: the
  /// XML of <see cref="GH_IO.Serialization.GH_Archive"/>, not Grasshopper's .gh format).</summary>
  public class GH_DocumentIO
  {
    public GH_DocumentIO() { }
    public GH_DocumentIO(GH_Document document) { Document = document; }
    public GH_Document Document { get; private set; }
    public bool SaveQuiet(string path)
    {
      var archive = new GH_Archive();
      archive.CreateTopLevelNode("Grasshopper");
      if (!archive.AppendObject(Document, "Definition") || !archive.WriteToFile(path, true, false)) return false;
      Document.FilePath = path;
      Document.IsModified = false;
      return true;
    }
    public bool Open(string path)
    {
      var archive = new GH_Archive();
      var document = new GH_Document();
      if (!archive.ReadFromFile(path) || !archive.ExtractObject(document, "Definition")) return false;
      document.FilePath = path;
      Document = document;
      return true;
    }
  }

  public class GH_DocumentServer : IEnumerable<GH_Document>
  {
    readonly List<GH_Document> m_docs = new List<GH_Document>();
    public delegate void DocumentAddedEventHandler(GH_DocumentServer sender, GH_Document doc);
    public delegate void DocumentRemovedEventHandler(GH_DocumentServer sender, GH_Document doc);
    public event DocumentAddedEventHandler DocumentAdded;
    public event DocumentRemovedEventHandler DocumentRemoved;
    public void AddDocument(GH_Document document) { if (document == null || m_docs.Contains(document)) return; m_docs.Add(document); DocumentAdded?.Invoke(this, document); }
    public void RemoveDocument(GH_Document document) { if (m_docs.Remove(document)) DocumentRemoved?.Invoke(this, document); }
    public GH_Document AddNewDocument() { var d = new GH_Document(); AddDocument(d); return d; }
    public IEnumerator<GH_Document> GetEnumerator() => m_docs.ToList().GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public abstract class GH_AssemblyInfo
  {
    public virtual Guid Id => Guid.Empty;
    public virtual string Version => GetType().Assembly.GetName().Version.ToString();
    public Assembly Assembly => GetType().Assembly;
  }


  public abstract class GH_AssemblyPriority
  {
    public abstract GH_LoadingInstruction PriorityLoad();
  }

  public interface IGH_ObjectProxy
  {
    Guid Guid { get; }
    IGH_InstanceDescription Desc { get; }
    Type Type { get; }
    bool Obsolete { get; }
    IGH_DocumentObject CreateInstance();
  }

  public class GH_ObjectProxy : IGH_ObjectProxy
  {
    internal GH_ObjectProxy(IGH_DocumentObject sample, Guid library)
    {
      Type = sample.GetType(); Guid = sample.ComponentGuid; Desc = new GH_InstanceDescription(sample); Exposure = sample.Exposure;
      Icon = sample.Icon_24x24; Obsolete = sample.Obsolete; LibraryGuid = library;
    }
    public Guid Guid { get; }
    public IGH_InstanceDescription Desc { get; }
    public Type Type { get; }
    public GH_Exposure Exposure { get; }
    public Bitmap Icon { get; }
    public bool Obsolete { get; }
    public Guid LibraryGuid { get; }
    public IGH_DocumentObject CreateInstance() => (IGH_DocumentObject)Activator.CreateInstance(Type);
  }

  public class GH_ComponentServer
  {
    readonly List<IGH_ObjectProxy> m_proxies = new List<IGH_ObjectProxy>();
    readonly List<GH_AssemblyInfo> m_libraries = new List<GH_AssemblyInfo>();
    readonly Dictionary<string, Bitmap> m_categoryIcons = new Dictionary<string, Bitmap>();
    readonly Dictionary<string, char> m_categorySymbols = new Dictionary<string, char>();
    public List<IGH_ObjectProxy> ObjectProxies => m_proxies.ToList();
    public List<GH_AssemblyInfo> Libraries => m_libraries.ToList();
    public void AddCategoryIcon(string category, Bitmap icon) => m_categoryIcons[category] = icon;
    public void AddCategorySymbolName(string category, char symbol) => m_categorySymbols[category] = symbol;
    public IGH_ObjectProxy EmitObjectProxy(Guid id) => m_proxies.FirstOrDefault(p => p.Guid == id);
    public IGH_DocumentObject EmitObject(Guid id) => EmitObjectProxy(id)?.CreateInstance();
    public bool AddProxy(IGH_ObjectProxy proxy)
    {
      // one component per id: the later load replaces the earlier
      m_proxies.RemoveAll(p => p.Guid == proxy.Guid);
      m_proxies.Add(proxy);
      return true;
    }

    /// <summary>
    /// Loads a .gha as Grasshopper does: its GH_AssemblyInfo, then every GH_AssemblyPriority's PriorityLoad (an Abort
    /// stops the load), then a proxy for every document object type with a public parameterless constructor.
    /// Returns the messages of objects that could not be made. As in Grasshopper, whose editor opens once the libraries
    /// are loaded, the document editor is not there while the library loads.
    /// </summary>
    public List<string> LoadAssembly(Assembly assembly, out GH_LoadingInstruction instruction)
    {
      var editor = Instances.DocumentEditor;
      Instances.DocumentEditor = null;
      try { return LoadLibrary(assembly, out instruction); }
      finally { Instances.DocumentEditor = editor; }
    }

    List<string> LoadLibrary(Assembly assembly, out GH_LoadingInstruction instruction)
    {
      var messages = new List<string>();
      var types = assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList();
      var info = types.Where(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)).Select(t => (GH_AssemblyInfo)Activator.CreateInstance(t)).FirstOrDefault();
      if (info != null) m_libraries.Add(info);
      instruction = GH_LoadingInstruction.Proceed;
      foreach (var t in types.Where(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t)))
        if (((GH_AssemblyPriority)Activator.CreateInstance(t)).PriorityLoad() == GH_LoadingInstruction.Abort) { instruction = GH_LoadingInstruction.Abort; return messages; }
      foreach (var t in types.Where(t => typeof(IGH_DocumentObject).IsAssignableFrom(t)))
      {
        try { AddProxy(new GH_ObjectProxy((IGH_DocumentObject)Activator.CreateInstance(t), info?.Id ?? Guid.Empty)); }
        catch (Exception e) { messages.Add(t.FullName + ": " + (e.InnerException ?? e).Message); }
      }
      return messages;
    }
  }
}

namespace Grasshopper
{
  using Grasshopper.GUI;
  using Grasshopper.Kernel;

  /// <summary>Grasshopper's application objects. The canvas and editor are set by the host (none exist before).</summary>
  public static class Instances
  {
    public static GH_DocumentServer DocumentServer { get; } = new GH_DocumentServer();
    public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();
    public static GH_Canvas ActiveCanvas { get; set; }
    public static GH_DocumentEditor DocumentEditor { get; set; }
    public static Eto.Forms.Window EtoDocumentEditor { get; set; }
  }

  public enum GH_SettingsType { @bool = 0, integer = 1, floating_point = 2, text = 3, colour = 4 }

  /// <summary>A typed key/value store (the settings and a document's value table).</summary>
  public class GH_SettingsServer
  {
    /// <summary>
    /// Values live only in this dictionary, so the name just labels the store. In Grasshopper a
    /// named settings server reads its values from a settings file and can write them back to it.
    /// </summary>
    readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
    public GH_SettingsServer(string name) { Name = name; }
    public string Name { get; }
    public bool ConstainsEntry(string key) => m_values.ContainsKey(key);
    public GH_SettingsType EntryType(string key) => m_values.TryGetValue(key, out var v) ? v switch { bool _ => GH_SettingsType.@bool, int _ => GH_SettingsType.integer, double _ => GH_SettingsType.floating_point, Color _ => GH_SettingsType.colour, _ => GH_SettingsType.text } : GH_SettingsType.text;
    public List<string> EntryNames() => m_values.Keys.ToList();
    public void SetValue(string key, int value) => m_values[key] = value;
    public void SetValue(string key, double value) => m_values[key] = value;
    public void SetValue(string key, string value) => m_values[key] = value ?? string.Empty;
    public int GetValue(string key, int @default) => m_values.TryGetValue(key, out var v) && v is int i ? i : @default;
    public double GetValue(string key, double @default) => m_values.TryGetValue(key, out var v) ? (v is double d ? d : v is int i ? i : @default) : @default;
    public string GetValue(string key, string @default) => m_values.TryGetValue(key, out var v) && v is string s ? s : @default;
    public bool DeleteValue(string key) => m_values.Remove(key);
    internal void Write(GH_IWriter writer)
    {
      foreach (var kv in m_values)
        switch (kv.Value)
        {
          case bool b: writer.SetBoolean(kv.Key, b); break;
          case int i: writer.SetInt32(kv.Key, i); break;
          case double d: writer.SetDouble(kv.Key, d); break;
          case Color c: writer.SetDrawingColor(kv.Key, c); break;
          default: writer.SetString(kv.Key, kv.Value as string ?? string.Empty); break;
        }
    }
    internal void Read(GH_IReader reader)
    {
      foreach (var item in reader.Items) m_values[item.Name] = item.InternalData;
    }
  }

  public static class Versioning
  {
    public static Version Version => typeof(Versioning).Assembly.GetName().Version;
    public static string VersionString => Version.ToString();
  }
}
