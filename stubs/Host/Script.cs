// Stand-in for a user wiring components on Grasshopper's canvas: a short text script places components and input
// objects, sets inputs, draws wires, solves the document and prints the outputs asked for. One statement a line:
//   load <plug-in>                            loads a .gha/.rhp (a path relative to the script's folder or the working one;
//                                             the loads come first, before the canvas's document opens)
//   <id> = <component name, nickname or guid>  places a component
//   <id> = slider <min> <max> <value>         a number slider (integer when all three are integers)
//   <id> = panel <text>                       a panel ("\n" starts a new line)
//   <id> = toggle true|false                  a boolean toggle
//   <id> = list <name>=<expr>, ... [; <name>] a value list (the item after ";" is selected, else the first)
//   <id>.<input> = <value>                    gives an input a value as on the command line; repeated, a list
//   <id>[.<output>] -> <id>[.<input>]         a wire (a component's only output may go unnamed; a panel takes wires)
//   <id> = param <type> [<value> ...]        one of Grasshopper's own parameters (Param_<type>) holding the values
//   name <id> <nickname>                      renames an object (its nickname)
//   addinput <id>                             adds an input to a component with variable inputs (the + on its input side)
//   save <file> | open <file>                 File > Save (the stand-in's archive) and File > Open of such a file
//   mainmenu <item> > <item> ...              clicks an item of the editor's main menu (waits for the loaders to add it)
//   click <text>                              clicks the button of that text in an open dialog once it shows
//   wait <text> | wait <seconds>              waits until an open dialog or the editor's menu shows the text, or that
//                                             long (Rhino idle meanwhile)
//   print <id>[.<output>], ...                what to print (by default the outputs of the last component); also
//                                             "document" (its value table) and "dialog" (what the open dialogs show)
//   solve                                     solves the document now (the inputs given so far); later statements can
//                                             use the inputs and outputs components added in that solution
//   menu <id> <item>[ > <item>]...            solves, then clicks the item of the object's context menu (or of its sub-menu;
//                                             its dialogs are answered by --answer)
//   preview                                   draws the components' previews, as Rhino's viewport does after a solution
//   # ...                                     a comment
using System.Globalization;
using System.Text.RegularExpressions;
using Grasshopper.Kernel;

namespace Host
{
  public static class Script
  {
    /// <summary>Runs a script on a new canvas and writes the outputs asked for and every runtime message; returns whether an error was reported.</summary>
    public static bool Run(string path, TextWriter w)
    {
      if (!File.Exists(path)) throw new HostException("No such script: " + path);
      var folder = Path.GetDirectoryName(Path.GetFullPath(path));
      // Grasshopper loads its libraries before a document opens (their loaders follow the documents opened after)
      foreach (var load in File.ReadAllLines(path).Select(l => Regex.Match(l.Trim(), @"^load\s+(.+)$")).Where(l => l.Success))
      {
        var file = load.Groups[1].Value.Trim();
        PlugIns.Load(File.Exists(file) ? file : Path.Combine(folder, file));
      }
      var canvas = new Canvas();
      var objects = new Dictionary<string, IGH_DocumentObject>(StringComparer.OrdinalIgnoreCase);
      var inputs = new List<(IGH_Param input, object value)>();
      var prints = new List<string>();
      string last = null;
      int number = 0;
      void Solve() { canvas.SetInputs(inputs); inputs.Clear(); canvas.Solve(); }
      foreach (var raw in File.ReadAllLines(path))
      {
        number++;
        var line = raw.Trim();
        if (line.Length == 0 || line.StartsWith("#")) continue;
        try
        {
          Match m;
          if ((m = Regex.Match(line, @"^load\s+(.+)$")).Success) { }
          else if ((m = Regex.Match(line, @"^print\s+(.+)$")).Success) prints.AddRange(m.Groups[1].Value.Split(',').Select(x => x.Trim()));
          else if ((m = Regex.Match(line, @"^name\s+(\w+)\s+(.+)$")).Success) UiThread.Run(() => Object(objects, m.Groups[1].Value).NickName = m.Groups[2].Value.Trim());
          else if ((m = Regex.Match(line, @"^addinput\s+(\w+)$")).Success) UiThread.Run(() => AddInput(Object(objects, m.Groups[1].Value)));
          else if ((m = Regex.Match(line, @"^save\s+(.+)$")).Success) canvas.Save(Path.Combine(folder, m.Groups[1].Value.Trim()));
          else if ((m = Regex.Match(line, @"^open\s+(.+)$")).Success) canvas.Open(Path.Combine(folder, m.Groups[1].Value.Trim()));
          else if ((m = Regex.Match(line, @"^mainmenu\s+(.+)$")).Success) Dialogs.Menu(m.Groups[1].Value.Split('>').Select(x => x.Trim()).ToArray());
          else if ((m = Regex.Match(line, @"^click\s+(.+)$")).Success) Dialogs.Click(m.Groups[1].Value.Trim());
          else if ((m = Regex.Match(line, @"^wait\s+(.+)$")).Success) Dialogs.Wait(m.Groups[1].Value.Trim());
          else if (line == "solve") Solve();
          else if ((m = Regex.Match(line, @"^menu\s+(\w+)\s+(.+)$")).Success)
          {
            Solve();
            Canvas.ClickMenuItem(Object(objects, m.Groups[1].Value), m.Groups[2].Value.Split('>').Select(x => x.Trim()).ToArray());
          }
          else if (line == "preview") canvas.Preview();
          else if ((m = Regex.Match(line, @"^(\w+)(?:\.([^=]+?))?\s*->\s*(\w+)(?:\.([^=]+?))?$")).Success)
            canvas.Wire(Port(objects, m.Groups[1].Value, m.Groups[2].Value, false), Port(objects, m.Groups[3].Value, m.Groups[4].Value, true));
          else if ((m = Regex.Match(line, @"^(\w+)\.(.+?)\s*=\s*(.*)$")).Success)
            inputs.Add((Port(objects, m.Groups[1].Value, m.Groups[2].Value, true), m.Groups[3].Value));
          else if ((m = Regex.Match(line, @"^(\w+)\s*=\s*(.+)$")).Success)
          {
            var id = m.Groups[1].Value;
            if (objects.ContainsKey(id)) throw new HostException(id + " is declared twice");
            objects[id] = Declare(canvas, m.Groups[2].Value.Trim());
            if (objects[id] is IGH_Component) last = id;
          }
          else throw new HostException("Not a statement");
        }
        catch (HostException e) { throw new HostException(path + " line " + number + ": " + e.Message + " (" + line + ")"); }
      }
      Solve();

      if (prints.Count == 0 && last != null) prints.Add(last);
      foreach (var p in prints)
      {
        var parts = p.Split(new[] { '.' }, 2);
        if (p == "document" && !objects.ContainsKey(p)) Dialogs.WriteValueTable(canvas.Document, w);
        else if (p == "dialog" && !objects.ContainsKey(p)) Dialogs.Write(w);
        else if (parts.Length == 1 && Object(objects, p) is IGH_Component c) { w.WriteLine(p + " (" + c.Name + "):"); Canvas.WriteOutputs(c, w); }
        else Canvas.WriteTree(Port(objects, parts[0], parts.Length > 1 ? parts[1] : "", false), w, p);
      }
      bool error = false;
      foreach (var kv in objects)
        if (kv.Value is IGH_ActiveObject a) error |= Canvas.WriteMessages(a, kv.Key, w);
      return error;
    }

    static IGH_DocumentObject Declare(Canvas canvas, string what)
    {
      var m = Regex.Match(what, @"^(slider|panel|toggle|list|param)\b\s*(.*)$", RegexOptions.IgnoreCase);
      if (!m.Success) return canvas.Add(what);
      var rest = m.Groups[2].Value.Trim();
      switch (m.Groups[1].Value.ToLowerInvariant())
      {
        case "param":
          var words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
          var type = typeof(Grasshopper.Kernel.Parameters.Param_Number).Assembly.GetType("Grasshopper.Kernel.Parameters.Param_" + words.FirstOrDefault(), false, true)
            ?? throw new HostException("Grasshopper has no parameter Param_" + words.FirstOrDefault());
          var param = canvas.Add((IGH_Param)Activator.CreateInstance(type));
          if (words.Length > 1)
            ((dynamic)param).SetPersistentData(words[1].Split(' ').SelectMany(v => Values.Parse(v, param)).ToArray());
          return param;
        case "slider":
          var n = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
          if (n.Length != 3) throw new HostException("A slider takes <min> <max> <value>");
          var decimals = n.Max(x => x.Contains(".") ? x.Length - x.IndexOf('.') - 1 : 0);
          decimal D(string x) => decimal.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture);
          return canvas.Slider(D(n[0]), D(n[1]), D(n[2]), decimals);
        case "panel": return canvas.Panel(rest.Replace("\\n", "\n"));
        case "toggle": return canvas.Toggle(bool.Parse(rest));
        default:
          var halves = rest.Split(new[] { ';' }, 2);
          var items = SplitOutsideQuotes(halves[0]).Select(item =>
          {
            var eq = item.IndexOf('=');
            return eq < 0 ? (item.Trim(), item.Trim()) : (item.Substring(0, eq).Trim(), item.Substring(eq + 1).Trim());
          }).ToList();
          return canvas.ValueList(items, halves.Length > 1 ? halves[1].Trim() : null);
      }
    }

    /// <summary>Adds an input to a component with variable inputs, as the + on its input side does.</summary>
    static void AddInput(IGH_DocumentObject o)
    {
      if (!(o is IGH_Component c && o is IGH_VariableParameterComponent v && v.CanInsertParameter(GH_ParameterSide.Input, c.Params.Input.Count)))
        throw new HostException(o.Name + " takes no more inputs");
      c.Params.RegisterInputParam(v.CreateParameter(GH_ParameterSide.Input, c.Params.Input.Count));
      v.VariableParameterMaintenance();
      c.Params.OnParametersChanged();
    }

    static IEnumerable<string> SplitOutsideQuotes(string text)
    {
      var cur = new System.Text.StringBuilder(); bool quoted = false;
      foreach (var c in text)
      {
        if (c == '"') quoted = !quoted;
        if (c == ',' && !quoted) { yield return cur.ToString(); cur.Clear(); } else cur.Append(c);
      }
      if (cur.ToString().Trim().Length > 0) yield return cur.ToString();
    }

    static IGH_DocumentObject Object(Dictionary<string, IGH_DocumentObject> objects, string id) =>
      objects.TryGetValue(id, out var o) ? o : throw new HostException("No object " + id + " is declared");

    /// <summary>A component's named input or output, a component's only output, or a floating object itself.</summary>
    static IGH_Param Port(Dictionary<string, IGH_DocumentObject> objects, string id, string name, bool input)
    {
      var o = Object(objects, id);
      if (o is IGH_Component c)
      {
        if (name.Length > 0) return input ? Canvas.Input(c, name) : Canvas.Output(c, name);
        if (!input && c.Params.Output.Count == 1) return c.Params.Output[0];
        throw new HostException("Name the " + (input ? "input" : "output") + " of " + id);
      }
      if (name.Length > 0) throw new HostException(id + " is no component: it has no " + name);
      return (IGH_Param)o;
    }
  }
}
