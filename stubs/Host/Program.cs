// Stand-in for the host programs Rhino and Grasshopper, doing their part and no more: loads plug-ins as they do, lists
// what they offer, runs a Grasshopper component (or several wired in a script), a Rhino command with scripted answers,
// or a file export. Everything is printed to standard output (Rhino's command line is standard output too).
using System.Reflection;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Commands;
using Rhino.PlugIns;

namespace Host
{
  /// <summary>
  /// Turns a command line into one run of the host and returns 0 when it succeeds or 1 otherwise,
  /// with Main printing any exception as "Error:" and ending the process with that code. Run sorts
  /// the arguments into positional words and option pairs, and prints the usage text when the
  /// command or its argument count does not fit (exit code 0 only when no command is given). It
  /// then starts the host, loads the named plug-in (not for script) and any --load ones, and adds
  /// the drawn objects on the UI thread, where each --colour applies to the ids the option before
  /// it returned. It queues the --answer values before dispatching to List, RunComponent,
  /// Script.Run, RunCommand or Export. Afterwards it waits and describes the document again if
  /// --wait was given, reports answers left unused, and raises Rhino's closing and shuts the
  /// plug-ins down on the UI thread.
  /// </summary>
  public static class Program
  {
    const string Usage = @"Usage: Host.exe <command> ... [options]
  list <plug-in>                              the components of a .gha (inputs, outputs) and the editor's menu, the
                                              commands of a .rhp
  run <plug-in.gha> <component> [input=value]...
                                              runs one component (by name, nickname or guid); prints its outputs
  script <file>                               runs components wired in a script (see the README)
  rhino <plug-in.rhp> <command> [option]...   runs a Rhino command (options follow its name, as in a macro)
  export <plug-in.rhp> <file>                 writes the document through the plug-in's file export
Options:
  --load <plug-in>                            loads another plug-in too
  --point x,y,z | --polyline x,y,z;x,y,z;... | --box <box> | --mesh <box> | --obj <file.obj>
                                              adds objects to the Rhino document (<box>: sx,sy,sz or x0,y0,z0,x1,y1,z1)
  --colour r,g,b                              gives the objects the option before it added their own display colour
  --answer <answer>                           answers the next prompt or dialog: Enter, Cancel, x,y,z, @N (the N-th
                                              object), @all, an option Name=Value, Yes/No, a text or file
  --wait <seconds>                            stays open that long after the command (as Rhino stays open while a
                                              plug-in works in the background), then prints the document again
Input values: numbers, integers, true/false, text, JSON, file paths, r,g,b[,a], x,y,z; pt:x,y,z, vec:x,y,z,
  col:r,g,b[,a], box:<box>, mesh:<box>, obj:<file.obj>, @N, @all, text:<text>. A name given twice makes a list.";

    [STAThread]
    public static int Main(string[] args)
    {
      int code;
      try { code = Run(args, Console.Out); }
      catch (HostException e) { Console.Out.WriteLine("Error: " + e.Message); code = 1; }
      catch (Exception e) { Console.Out.WriteLine("Error: " + e); code = 1; }
      Console.Out.Flush();
      // the host closes as Rhino does: plug-ins shut down, and threads they left running end with the process
      Environment.Exit(code);
      return code;
    }

    /// <summary>Runs one command line; returns the exit code (0 when everything succeeded).</summary>
    public static int Run(string[] args, TextWriter w)
    {
      var positional = new List<string>();
      var loads = new List<string>();
      var objects = new List<(string kind, string value)>();
      var answers = new List<string>();
      string wait = null;
      for (int i = 0; i < args.Length; i++)
      {
        if (!args[i].StartsWith("--")) { positional.Add(args[i]); continue; }
        var option = args[i].Substring(2);
        if (i + 1 >= args.Length) throw new HostException("--" + option + " needs a value");
        var value = args[++i];
        switch (option)
        {
          case "load": loads.Add(value); break;
          case "answer": answers.Add(value); break;
          case "point": case "polyline": case "box": case "mesh": case "obj": case "colour": objects.Add((option, value)); break;
          case "wait": wait = value; break;
          default: throw new HostException("Unknown option --" + option + Environment.NewLine + Usage);
        }
      }
      var command = positional.FirstOrDefault();
      int needed = command == "list" || command == "script" ? 2 : command == "run" || command == "rhino" || command == "export" ? 3 : -1;
      if (needed < 0 || positional.Count < needed || (command != "run" && command != "rhino" && positional.Count > needed)) { w.WriteLine(Usage); return command == null ? 0 : 1; }

      PlugIns.Start();
      var main = command == "script" ? null : Load(positional[1], w);
      foreach (var l in loads) Load(l, w);
      UiThread.Idle();
      Guid[] added = new Guid[0];
      foreach (var (kind, value) in objects) added = UiThread.Run(() => kind == "colour" ? RhinoCommands.Colour(RhinoDoc.ActiveDoc, added, value) : RhinoCommands.Add(RhinoDoc.ActiveDoc, kind, value));
      Rhino.Runtime.HostScript.Answer(answers.Select(Values.Answer).ToArray());

      bool ok;
      switch (command)
      {
        case "list": ok = List(main, w); break;
        case "run": ok = RunComponent(positional[2], positional.Skip(3), w); break;
        case "script": ok = !Script.Run(positional[1], w); break;
        case "rhino": ok = RunCommand(string.Join(" ", positional.Skip(2).Select(x => x.Contains(" ") ? "\"" + x + "\"" : x)), w); break;
        default: ok = Export(positional[2], w); break;
      }
      UiThread.Idle();
      if (wait != null)
      {
        Dialogs.Wait(wait);
        w.WriteLine("After " + wait + " s:");
        RhinoCommands.Describe(RhinoDoc.ActiveDoc, w);
      }
      if (Rhino.Runtime.HostScript.PendingAnswers > 0) w.WriteLine("Answers left unused: " + Rhino.Runtime.HostScript.PendingAnswers);
      UiThread.Run(() => { RhinoApp.RaiseClosing(); PlugIn.ShutdownAll(); });
      return ok ? 0 : 1;
    }

    static LoadedPlugIn Load(string path, TextWriter w)
    {
      var p = PlugIns.Load(path);
      var name = Path.GetFileName(p.Assembly.Location);
      if (p.RhinoPlugIn != null) w.WriteLine("Loaded Rhino plug-in " + name + ": " + p.RhinoPlugIn.GetType().FullName + " " + p.RhinoPlugIn.Id + ", " + p.RhinoPlugIn.GetCommands().Length + " command(s)");
      if (p.IsGrasshopper) w.WriteLine("Loaded Grasshopper library " + name + ": " + Instances.ComponentServer.ObjectProxies.Count(x => x.Type.Assembly == p.Assembly) + " object(s)");
      foreach (var m in p.Messages) w.WriteLine("  not loaded: " + m);
      return p;
    }

    static bool List(LoadedPlugIn p, TextWriter w)
    {
      if (p.GrasshopperInfo != null)
        foreach (var prop in p.GrasshopperInfo.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(x => x.Name != "Assembly" && x.GetIndexParameters().Length == 0))
        {
          var value = prop.GetValue(p.GrasshopperInfo);
          if (value is string || value is Guid || value is Version) w.WriteLine("  " + prop.Name + ": " + value);
        }
      if (p.IsGrasshopper)
        foreach (var proxy in Instances.ComponentServer.ObjectProxies.Where(x => x.Type.Assembly == p.Assembly).OrderBy(x => x.Desc.Category).ThenBy(x => x.Desc.SubCategory).ThenBy(x => x.Desc.Name))
        {
          var obj = proxy.CreateInstance();
          var flags = ((proxy as GH_ObjectProxy)?.Exposure == GH_Exposure.hidden ? ", hidden" : "") + (proxy.Obsolete ? ", obsolete" : "");
          w.WriteLine((obj is IGH_Component ? "Component" : "Object") + " \"" + proxy.Desc.Name + "\" (" + proxy.Desc.NickName + ") [" + proxy.Desc.Category + "/" + proxy.Desc.SubCategory + "] " + proxy.Guid + flags);
          if (obj is IGH_Component c)
          {
            foreach (var i in c.Params.Input) w.WriteLine("  in  " + Describe(i));
            foreach (var o in c.Params.Output) w.WriteLine("  out " + Describe(o));
          }
        }
      if (p.IsGrasshopper) WriteMenu(w);
      if (p.RhinoPlugIn != null)
      {
        if (p.RhinoPlugIn is FileExportPlugIn) w.WriteLine("  a file export plug-in");
        foreach (var c in p.RhinoPlugIn.GetCommands())
          w.WriteLine("Command " + c.EnglishName + ((c.GetType().GetCustomAttribute<CommandStyleAttribute>()?.Styles & Style.Hidden) == Style.Hidden ? " (hidden)" : ""));
      }
      return true;
    }

    /// <summary>
    /// The editor's main menu as the libraries' loaders filled it. They may fill it on another thread once the editor is
    /// there: the menu is written when it has not changed for a second.
    /// </summary>
    static void WriteMenu(TextWriter w)
    {
      var strip = Instances.DocumentEditor?.MainMenuStrip;
      if (strip == null) return;
      string last = null;
      for (int i = 0, stable = 0; i < 120 && stable < 4; i++)
      {
        Thread.Sleep(250);
        string now;
        try { now = MenuText(strip.Items, "  "); }
        catch (InvalidOperationException) { now = null; }
        stable = now != null && now == last ? stable + 1 : 0;
        last = now;
      }
      if (!string.IsNullOrEmpty(last)) w.Write("Editor menu:" + Environment.NewLine + last);
    }

    static string MenuText(System.Windows.Forms.ToolStripItemCollection items, string indent) =>
      string.Concat(items.Cast<System.Windows.Forms.ToolStripItem>().ToList().Select(i => indent + (i is System.Windows.Forms.ToolStripSeparator ? "----" : i.Text) + Environment.NewLine
        + (i is System.Windows.Forms.ToolStripMenuItem m && m.HasDropDownItems ? MenuText(m.DropDownItems, indent + "  ") : "")));

    static string Describe(IGH_Param p) => p.Name + " (" + p.NickName + "): " + p.TypeName + ", " + p.Access + (p.Optional ? ", optional" : "");

    static bool RunComponent(string name, IEnumerable<string> inputs, TextWriter w)
    {
      var canvas = new Canvas();
      if (!(canvas.Add(name) is IGH_Component component)) throw new HostException(name + " is not a component");
      canvas.SetInputs(inputs.Select(arg =>
      {
        var eq = arg.IndexOf('=');
        if (eq <= 0) throw new HostException("Inputs are given as name=value: " + arg);
        return (Canvas.Input(component, arg.Substring(0, eq)), (object)arg.Substring(eq + 1));
      }).ToList());
      canvas.Solve();
      w.WriteLine(component.Name + ":");
      Canvas.WriteOutputs(component, w);
      return !Canvas.WriteMessages(component, component.NickName, w);
    }

    static bool RunCommand(string script, TextWriter w)
    {
      var ok = UiThread.Run(() => RhinoApp.RunScript(script, true));
      var command = Command.GetCommands().LastOrDefault(c => string.Equals(c.EnglishName, Rhino.Runtime.HostScript.CommandName(Rhino.Runtime.HostScript.Tokenize(script).FirstOrDefault() ?? ""), StringComparison.OrdinalIgnoreCase));
      w.WriteLine("Result: " + (command != null ? command.LastResult.ToString() : ok ? "Success" : "Failure"));
      RhinoCommands.Describe(RhinoDoc.ActiveDoc, w);
      return ok;
    }

    static bool Export(string file, TextWriter w)
    {
      var result = UiThread.Run(() => PlugIn.ExportFile(Path.GetFullPath(file), RhinoDoc.ActiveDoc, new Rhino.FileIO.FileWriteOptions()));
      w.WriteLine("Export: " + result + (File.Exists(file) ? ", " + file + " (" + new FileInfo(file).Length + " bytes)" : ""));
      return result == WriteFileResult.Success;
    }
  }
}
