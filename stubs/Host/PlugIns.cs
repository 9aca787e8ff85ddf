// Stand-in for the host programs' start-up and plug-in loading (Rhino's plug-in manager, Grasshopper's component
// server): a .rhp is loaded with Rhino's PlugIn.LoadPlugIn (its PlugIn class, one instance of each command, OnLoad), a
// .gha with Grasshopper's ComponentServer.LoadAssembly (GH_AssemblyInfo, GH_AssemblyPriority.PriorityLoad, its
// objects), on the UI thread. Before any plug-in runs, the host sets up what Rhino and Grasshopper have: the UI thread,
// a Grasshopper canvas with a document, the document editor, and the handler of the Rhino commands the host answers
// itself (RhinoCommands).
using System.Reflection;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Rhino.PlugIns;

namespace Host
{
  /// <summary>An error the host reports to the user (a file or name not found, a plug-in that does not load).</summary>
  public class HostException : Exception
  {
    public HostException(string message) : base(message) { }
  }

  /// <summary>A loaded plug-in assembly: a Rhino plug-in, a Grasshopper library, or both.</summary>
  public class LoadedPlugIn
  {
    public Assembly Assembly { get; internal set; }
    public PlugIn RhinoPlugIn { get; internal set; }
    public GH_AssemblyInfo GrasshopperInfo { get; internal set; }
    public bool IsGrasshopper { get; internal set; }
    /// <summary>What the loaders reported (objects that could not be made).</summary>
    public List<string> Messages { get; } = new List<string>();
  }

  public static class PlugIns
  {
    static readonly List<LoadedPlugIn> s_loaded = new List<LoadedPlugIn>();
    static readonly List<string> s_folders = new List<string>();
    static bool s_started;

    /// <summary>Sets up the host once: the canvas and editor of Grasshopper, the handler of Rhino's own commands.</summary>
    public static void Start()
    {
      if (s_started) return;
      s_started = true;
      AppDomain.CurrentDomain.AssemblyResolve += Resolve;
      Rhino.Runtime.HostScript.CommandHandler = RhinoCommands.Run;
      UiThread.Run(() =>
      {
        Instances.ActiveCanvas = new GH_Canvas { Document = Instances.DocumentServer.AddNewDocument() };
        // The editor has its main menu: a Windows Forms menu strip.
        Instances.DocumentEditor = new GH_DocumentEditor();
      });
    }

    /// <summary>Loads a plug-in file: a .gha as Grasshopper does, a .rhp as Rhino does, another assembly by what it holds.</summary>
    public static LoadedPlugIn Load(string path)
    {
      Start();
      var full = Path.GetFullPath(path);
      if (!File.Exists(full)) throw new HostException("No such plug-in file: " + path);
      var existing = s_loaded.FirstOrDefault(p => string.Equals(p.Assembly.Location, full, StringComparison.OrdinalIgnoreCase));
      if (existing != null) return existing;
      var folder = Path.GetDirectoryName(full);
      if (!s_folders.Contains(folder)) s_folders.Add(folder);
      var ext = Path.GetExtension(full).ToLowerInvariant();
      return UiThread.Run(() => Load(Assembly.LoadFrom(full), ext != ".rhp", ext != ".gha"));
    }

    static LoadedPlugIn Load(Assembly assembly, bool asGrasshopper, bool asRhino)
    {
      Start();
      var existing = s_loaded.FirstOrDefault(p => p.Assembly == assembly);
      if (existing != null) return existing;
      Type[] types;
      try { types = assembly.GetTypes(); }
      catch (ReflectionTypeLoadException e)
      {
        var reasons = e.LoaderExceptions.Where(x => x != null).Select(x => x.Message).Distinct();
        throw new HostException(assembly.GetName().Name + " does not load: " + string.Join("; ", reasons));
      }
      var loaded = new LoadedPlugIn { Assembly = assembly };
      bool concrete(Type t) => t.IsClass && !t.IsAbstract;
      if (asRhino && types.Any(t => concrete(t) && typeof(PlugIn).IsAssignableFrom(t)))
      {
        var rc = PlugIn.LoadPlugIn(assembly, out _, out var error);
        if (rc == LoadPlugInResult.ErrorUnknown) throw new HostException(assembly.GetName().Name + ": the Rhino plug-in did not load" + (string.IsNullOrEmpty(error) ? "" : ": " + error));
        loaded.RhinoPlugIn = PlugIn.Find(assembly);
      }
      if (asGrasshopper && types.Any(t => concrete(t) && (typeof(GH_AssemblyInfo).IsAssignableFrom(t) || typeof(IGH_DocumentObject).IsAssignableFrom(t))))
      {
        loaded.Messages.AddRange(Instances.ComponentServer.LoadAssembly(assembly, out var instruction));
        if (instruction == GH_LoadingInstruction.Abort) throw new HostException(assembly.GetName().Name + ": a GH_AssemblyPriority aborted the load");
        loaded.GrasshopperInfo = Instances.ComponentServer.Libraries.FirstOrDefault(i => i.Assembly == assembly);
        loaded.IsGrasshopper = true;
      }
      if (loaded.RhinoPlugIn == null && !loaded.IsGrasshopper) throw new HostException(assembly.GetName().Name + " is neither a Rhino plug-in nor a Grasshopper library");
      s_loaded.Add(loaded);
      return loaded;
    }

    /// <summary>An assembly a plug-in asks for: one already loaded under that name, or one beside a loaded plug-in.</summary>
    static Assembly Resolve(object sender, ResolveEventArgs args)
    {
      var name = new AssemblyName(args.Name).Name;
      var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
      if (loaded != null) return loaded;
      foreach (var folder in s_folders)
        foreach (var ext in new[] { ".dll", ".gha", ".rhp" })
        {
          var file = Path.Combine(folder, name + ext);
          if (File.Exists(file)) return Assembly.LoadFrom(file);
        }
      return null;
    }
  }
}
