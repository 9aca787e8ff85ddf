// Stand-in for RhinoCommon's commands and plug-ins (Rhino.Commands, Rhino.PlugIns): loading a plug-in assembly as
// Rhino does (the PlugIn class, one instance of each Command class, OnLoad), finding commands by name, and writing a
// file through the loaded file-export plug-ins.
using System.Reflection;
using System.Runtime.InteropServices;

namespace Rhino.Commands
{
  public enum Result { Success = 0, Cancel = 1, Nothing = 2, Failure = 3, UnknownCommand = 4, CancelModelessDialog = 5, ExitRhino = 0x0fffffff }
  /// <summary>
  /// RunMode here has only Scripted, while RhinoCommon also has Interactive (0), so every command
  /// run through this stub sees the scripted mode.
  /// </summary>
  public enum RunMode { Scripted = 1 }
  /// <summary>
  /// Style here has only Hidden and ScriptRunner, unlike RhinoCommon, which also has flags such as
  /// Transparent, DoNotRepeat and NotUndoable.
  /// </summary>
  [Flags]
  public enum Style { Hidden = 1, ScriptRunner = 2 }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class CommandStyleAttribute : Attribute
  {
    public CommandStyleAttribute(Style styles) { Styles = styles; }
    public Style Styles { get; }
  }

  public abstract class Command
  {
    static readonly List<Command> s_commands = new List<Command>();
    protected Command() { lock (s_commands) s_commands.Add(this); }
    public abstract string EnglishName { get; }
    public PlugIns.PlugIn PlugIn { get; internal set; }
    public Result LastResult { get; private set; }
    protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);
    internal Result Execute(RhinoDoc doc, RunMode mode) => LastResult = RunCommand(doc, mode);
    /// <summary>The commands constructed so far (Rhino constructs each of a loaded plug-in's commands once).</summary>
    public static Command[] GetCommands() { lock (s_commands) return s_commands.ToArray(); }
    internal static Command Find(string name) { lock (s_commands) return s_commands.LastOrDefault(c => string.Equals(c.EnglishName, name, StringComparison.OrdinalIgnoreCase)); }
  }
}

namespace Rhino.PlugIns
{
  /// <summary>
  /// Only Success is defined here, while RhinoCommon also has ErrorShowDialog and ErrorNoDialog;
  /// any value other than Success makes LoadPlugIn report ErrorUnknown.
  /// </summary>
  public enum LoadReturnCode { Success = 1 }
  public enum WriteFileResult { Failure = 0, Success = 1, Cancel = 2 }
  public enum LoadPlugInResult { Success = 0, SuccessAlreadyLoaded = 1, ErrorUnknown = 2 }

  public abstract class PlugIn
  {
    static readonly List<PlugIn> s_plugins = new List<PlugIn>();
    readonly List<Commands.Command> m_commands = new List<Commands.Command>();
    public Assembly Assembly => GetType().Assembly;
    public Guid Id => Assembly.GetCustomAttribute<GuidAttribute>() is GuidAttribute g ? new Guid(g.Value) : GetType().GUID;
    protected virtual LoadReturnCode OnLoad(ref string errorMessage) => LoadReturnCode.Success;
    protected virtual void OnShutdown() { }
    public Commands.Command[] GetCommands() => m_commands.ToArray();
    public static PlugIn[] GetInstalledPlugIns() { lock (s_plugins) return s_plugins.ToArray(); }
    public static PlugIn Find(Assembly pluginAssembly) { lock (s_plugins) return s_plugins.FirstOrDefault(p => p.Assembly == pluginAssembly); }

    /// <summary>Loads a plug-in assembly as Rhino does: its PlugIn class, one instance of each of its commands, then OnLoad.</summary>
    public static LoadPlugInResult LoadPlugIn(Assembly assembly, out Guid plugInId, out string errorMessage)
    {
      errorMessage = null; plugInId = Guid.Empty;
      var existing = Find(assembly);
      if (existing != null) { plugInId = existing.Id; return LoadPlugInResult.SuccessAlreadyLoaded; }
      var type = assembly.GetTypes().FirstOrDefault(t => typeof(PlugIn).IsAssignableFrom(t) && !t.IsAbstract);
      if (type == null) { errorMessage = "No PlugIn class in " + assembly.GetName().Name; return LoadPlugInResult.ErrorUnknown; }
      var plugin = (PlugIn)Activator.CreateInstance(type);
      foreach (var t in assembly.GetTypes().Where(t => typeof(Commands.Command).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
      {
        var c = (Commands.Command)Activator.CreateInstance(t);
        c.PlugIn = plugin; plugin.m_commands.Add(c);
      }
      if (plugin is FileExportPlugIn export) export.InitFileTypes();
      var rc = plugin.OnLoad(ref errorMessage);
      if (rc != LoadReturnCode.Success) return LoadPlugInResult.ErrorUnknown;
      lock (s_plugins) s_plugins.Add(plugin);
      plugInId = plugin.Id;
      return LoadPlugInResult.Success;
    }
    /// <summary>Unloads every plug-in (Rhino calls OnShutdown when it closes).</summary>
    public static void ShutdownAll() { PlugIn[] all; lock (s_plugins) { all = s_plugins.ToArray(); s_plugins.Clear(); } foreach (var p in all) p.OnShutdown(); }

    /// <summary>Writes a file as Rhino's Export does: through the loaded file-export plug-in that offers the file's extension.</summary>
    public static WriteFileResult ExportFile(string filename, RhinoDoc doc, FileIO.FileWriteOptions options)
    {
      var ext = System.IO.Path.GetExtension(filename).TrimStart('.');
      foreach (var p in GetInstalledPlugIns().OfType<FileExportPlugIn>())
      {
        var index = p.FileTypes?.IndexOf(ext) ?? -1;
        if (index >= 0) return p.Write(filename, index, doc, options);
      }
      RhinoApp.WriteLine("No export plug-in writes ." + ext + " files");
      return WriteFileResult.Failure;
    }
  }

  public abstract class FileExportPlugIn : PlugIn
  {
    internal FileTypeList FileTypes { get; set; }
    protected abstract FileTypeList AddFileTypes(FileIO.FileWriteOptions options);
    protected abstract WriteFileResult WriteFile(string filename, int index, RhinoDoc doc, FileIO.FileWriteOptions options);
    internal void InitFileTypes() => FileTypes = AddFileTypes(new FileIO.FileWriteOptions());
    internal WriteFileResult Write(string filename, int index, RhinoDoc doc, FileIO.FileWriteOptions options) => WriteFile(filename, index, doc, options);
  }

  public class FileTypeList
  {
    readonly List<(string description, string[] extensions)> m_types = new List<(string, string[])>();
    public int AddFileType(string description, string extension) => AddFileType(description, new[] { extension });
    public int AddFileType(string description, IEnumerable<string> extensions) { m_types.Add((description, extensions.Select(e => e.TrimStart('.')).ToArray())); return m_types.Count - 1; }
    internal int IndexOf(string extension) => m_types.FindIndex(t => t.extensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)));
  }
}

namespace Rhino.FileIO
{
  /// <summary>
  /// This holds only WriteSelectedObjectsOnly, of the many write options RhinoCommon's
  /// FileWriteOptions carries.
  /// </summary>
  public class FileWriteOptions
  {
    public bool WriteSelectedObjectsOnly { get; set; }
  }
}
