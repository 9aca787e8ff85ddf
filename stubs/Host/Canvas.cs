// Stand-in for Grasshopper's canvas as a user works on it: components placed from the loaded libraries, values given
// to their inputs through a parameter plugged into each (as a user plugs in a panel or a parameter with set values),
// wires from outputs to inputs, sliders, panels, toggles and value lists, a solution of the document, and the data
// trees and runtime messages read back as the canvas shows them. What the user does runs on the UI thread (UiThread).
using System.Globalization;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Rhino;
using Rhino.Display;

namespace Host
{
  public class Canvas
  {
    /// <summary>A new document on the canvas (Grasshopper's File > New).</summary>
    public Canvas()
    {
      PlugIns.Start();
      UiThread.Run(() =>
      {
        Document = Instances.DocumentServer.AddNewDocument();
        Instances.ActiveCanvas.Document = Document;
      });
    }

    public GH_Document Document { get; private set; }

    /// <summary>File > Save: the document written to a file (the stand-in's archive), its payloads first (Rhino is idle).</summary>
    public void Save(string path)
    {
      UiThread.Idle();
      if (!UiThread.Run(() => new GH_DocumentIO(Document).SaveQuiet(Path.GetFullPath(path)))) throw new HostException("Could not save " + path);
    }

    /// <summary>File > Open: a written document read into a new document on the canvas.</summary>
    public void Open(string path) => UiThread.Run(() =>
    {
      var io = new GH_DocumentIO();
      if (!io.Open(Path.GetFullPath(path))) throw new HostException("Could not open " + path + " (a document the host saved)");
      Document = io.Document;
      Instances.DocumentServer.AddDocument(Document);
      Instances.ActiveCanvas.Document = Document;
    });

    /// <summary>The loaded object with this component guid, name or nickname (a current one before an obsolete one).</summary>
    public static IGH_ObjectProxy Find(string nameOrGuid)
    {
      var proxies = Instances.ComponentServer.ObjectProxies;
      var found = Guid.TryParse(nameOrGuid, out var id) ? proxies.Where(p => p.Guid == id).ToList()
        : proxies.Where(p => string.Equals(p.Desc.Name, nameOrGuid, StringComparison.OrdinalIgnoreCase)).ToList();
      if (found.Count == 0) found = proxies.Where(p => string.Equals(p.Desc.NickName, nameOrGuid, StringComparison.OrdinalIgnoreCase)).ToList();
      if (found.Count == 0) throw new HostException("No loaded component " + nameOrGuid + " (the list command shows what the plug-ins offer)");
      return found.OrderBy(p => p.Obsolete).First();
    }

    /// <summary>Places a loaded object on the canvas, as dragged from its tab.</summary>
    public IGH_DocumentObject Add(string nameOrGuid) => Add(UiThread.Run(() => Instances.ComponentServer.EmitObject(Find(nameOrGuid).Guid)));

    public T Add<T>(T obj) where T : IGH_DocumentObject
    {
      UiThread.Run(() => Document.AddObject(obj, false));
      return obj;
    }

    public static IGH_Param Input(IGH_Component component, string name) => Param(component.Params.Input, component, name, "input");
    public static IGH_Param Output(IGH_Component component, string name) => Param(component.Params.Output, component, name, "output");
    static IGH_Param Param(List<IGH_Param> list, IGH_Component c, string name, string side) =>
      list.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
      ?? list.FirstOrDefault(p => string.Equals(p.NickName, name, StringComparison.OrdinalIgnoreCase))
      ?? throw new HostException(c.Name + " has no " + side + " " + name + " (its " + side + "s: " + string.Join(", ", list.Select(p => p.Name + " (" + p.NickName + ")")) + ")");

    /// <summary>Gives an input its values through a parameter plugged into it: texts as on the host's command line (Values.Parse), or values.
    /// Like a wire dragged onto an input, it replaces what the input was wired to (e.g. a value list a component placed).</summary>
    public IGH_Param SetInput(IGH_Param input, params object[] values) => UiThread.Run(() =>
    {
      var source = new Param_GenericObject { Name = "Values", NickName = input.NickName };
      source.SetPersistentData(values.SelectMany(v => v is string s ? Values.Parse(s, input) : new[] { v }).ToArray());
      Document.AddObject(source, false, 0);
      input.RemoveAllSources();
      input.AddSource(source);
      return source;
    });

    public IGH_Param SetInput(IGH_Component component, string input, params object[] values) => SetInput(Input(component, input), values);

    /// <summary>Gives each input the values given for it, in their order (an input given twice gets a list).</summary>
    public void SetInputs(IEnumerable<(IGH_Param input, object value)> values)
    {
      foreach (var g in values.GroupBy(v => v.input)) SetInput(g.Key, g.Select(v => v.value).ToArray());
    }

    /// <summary>Draws a wire from an output (or a floating parameter) to an input (or a floating parameter such as a panel).</summary>
    public void Wire(IGH_Param from, IGH_Param to) => UiThread.Run(() => to.AddSource(from));

    public GH_NumberSlider Slider(decimal min, decimal max, decimal value, int decimals)
    {
      var s = new GH_NumberSlider();
      s.Slider.Type = decimals == 0 ? Grasshopper.GUI.Base.GH_SliderAccuracy.Integer : Grasshopper.GUI.Base.GH_SliderAccuracy.Float;
      s.Slider.DecimalPlaces = decimals;
      s.Slider.Minimum = min; s.Slider.Maximum = max; s.SetSliderValue(value);
      return Add(s);
    }

    public GH_Panel Panel(string text) { var p = new GH_Panel(); p.UserText = text; return Add(p); }

    public GH_BooleanToggle Toggle(bool value) => Add(new GH_BooleanToggle { Value = value });

    /// <summary>A value list of (name, expression) items with one selected (the first when none is named).</summary>
    public GH_ValueList ValueList(IEnumerable<(string name, string expression)> items, string selected)
    {
      var list = new GH_ValueList();
      list.ListItems.AddRange(items.Select(i => new GH_ValueListItem(i.name, i.expression)));
      var index = selected == null ? 0 : list.ListItems.FindIndex(i => string.Equals(i.Name, selected, StringComparison.OrdinalIgnoreCase));
      if (index < 0) throw new HostException("The value list has no item " + selected);
      list.SelectItem(index);
      return Add(list);
    }

    /// <summary>Solves the document, as Grasshopper does when its inputs change, and waits until Rhino is idle (what the
    /// solution handed to the UI thread, e.g. a component's next solution, has run).</summary>
    public void Solve()
    {
      // NewSolution(true) expires every object before solving, so every component solves again. In
      // Grasshopper, an input change solves only the objects downstream of that input.
      UiThread.Run(() => Document.NewSolution(true));
      UiThread.Idle();
    }

    /// <summary>Draws the previews of the document's components as Rhino's viewport does after a solution (the stand-in's
    /// pipeline draws nothing, but the components do their preview's work, e.g. make their display materials).</summary>
    public void Preview() => UiThread.Run(() =>
    {
      var args = new GH_PreviewArgs(Document, new DisplayPipeline(), RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport);
      foreach (var c in Document.Objects.OfType<GH_Component>().Where(c => !c.Hidden && c.IsPreviewCapable))
      {
        c.DrawViewportMeshes(args);
        c.DrawViewportWires(args);
      }
    });

    /// <summary>Opens an object's context menu, as a right-click on it does, and clicks the item with this text (a path of
    /// item texts through sub-menus), on the UI thread: what other threads invoke on it meanwhile runs afterwards.</summary>
    public static void ClickMenuItem(IGH_DocumentObject obj, params string[] path) => UiThread.Run(() =>
    {
      var menu = new ToolStripDropDownMenu();
      ((GH_DocumentObject)obj).AppendMenuItems(menu);
      var items = menu.Items;
      ToolStripItem item = null;
      foreach (var text in path)
      {
        item = items?.OfType<ToolStripItem>().FirstOrDefault(i => i.Text == text)
          ?? throw new HostException(obj.Name + " has no menu item " + text + (items == null ? "" : " (its items: " + string.Join(", ", items.OfType<ToolStripItem>().Select(i => i.Text).Where(t => t.Length > 0)) + ")"));
        items = (item as ToolStripDropDownItem)?.DropDownItems;
      }
      item?.PerformClick();
    });

    /// <summary>Writes each output's data tree.</summary>
    public static void WriteOutputs(IGH_Component component, TextWriter w)
    {
      foreach (var p in component.Params.Output) WriteTree(p, w);
    }

    /// <summary>Writes a parameter's data tree: each branch's path and count, then its items as the panel shows them.</summary>
    public static void WriteTree(IGH_Param p, TextWriter w, string label = null)
    {
      var tree = p.VolatileData;
      w.WriteLine((label ?? p.Name + " (" + p.NickName + ")") + ": " + (tree.PathCount == 0 ? "empty" : tree.PathCount + " branch(es), " + tree.DataCount + " item(s)"));
      for (int b = 0; b < tree.PathCount; b++)
      {
        var branch = tree.get_Branch(b);
        w.WriteLine("  " + tree.get_Path(b) + " (N = " + branch.Count + ")");
        for (int i = 0; i < branch.Count; i++)
          w.WriteLine("    " + i.ToString(CultureInfo.InvariantCulture) + ": " + (branch[i]?.ToString() ?? "<null>").Replace("\n", "\n       "));
      }
    }

    /// <summary>Writes the runtime messages of an object (and of a component's parameters); returns whether any is an error.</summary>
    public static bool WriteMessages(IGH_ActiveObject obj, string label, TextWriter w)
    {
      var objects = new List<(IGH_ActiveObject o, string label)> { (obj, label) };
      if (obj is IGH_Component c) objects.AddRange(c.Params.Input.Concat(c.Params.Output).Select(p => ((IGH_ActiveObject)p, label + "." + p.NickName)));
      bool error = false;
      foreach (var (o, l) in objects)
      {
        if (!(o is GH_ActiveObject a)) continue;
        foreach (var level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark })
          foreach (var m in a.RuntimeMessages(level))
          {
            w.WriteLine(level + " (" + l + "): " + m);
            error |= level == GH_RuntimeMessageLevel.Error;
          }
      }
      return error;
    }
  }
}
