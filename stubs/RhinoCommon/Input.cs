// Stand-in for RhinoCommon's user input (Rhino.Input, Rhino.Input.Custom): every Get* takes its answer from the
// host's script (Rhino.Runtime.HostScript): points, objects and options, Enter or Cancel.
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Rhino.Runtime;

namespace Rhino.Input
{
  public enum GetResult { NoResult = 0, Cancel = 1, Nothing = 2, Option = 3, Point = 8, Object = 12 }
  public enum GetFileNameMode { Export = 13 }

  public static class RhinoGet
  {
    public static Result GetOneObject(string prompt, bool acceptNothing, GetObjectGeometryFilter filter, out ObjRef objref)
    {
      var go = new GetObject { AcceptNothingValue = acceptNothing };
      go.SetCustomGeometryFilter(filter); go.SetCommandPrompt(prompt); go.Get();
      objref = go.ObjectCount > 0 ? go.Object(0) : null;
      return go.CommandResult();
    }
    public static Result GetMultipleObjects(string prompt, bool acceptNothing, GetObjectGeometryFilter filter, out ObjRef[] rhObjects)
    {
      var go = new GetObject { AcceptNothingValue = acceptNothing };
      go.SetCustomGeometryFilter(filter); go.SetCommandPrompt(prompt); go.GetMultiple(1, 0);
      rhObjects = go.Objects();
      return go.CommandResult();
    }
    /// <summary>The file name typed at the command line; Enter takes the default. Rhino completes a name to a full path in its working folder (here the current directory).</summary>
    public static string GetFileNameScripted(GetFileNameMode mode, string defaultName)
    {
      var a = HostScript.Next("File name to " + mode.ToString().ToLowerInvariant() + " <" + defaultName + ">");
      if (a == HostScript.Cancel) return null;
      var name = a == HostScript.Enter ? defaultName : a as string;
      return string.IsNullOrEmpty(name) ? name : System.IO.Path.GetFullPath(name);
    }
  }
}

namespace Rhino.Input.Custom
{
  public delegate bool GetObjectGeometryFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex componentIndex);

  public class OptionToggle
  {
    public OptionToggle(bool initialValue, string offValue, string onValue) { InitialValue = CurrentValue = initialValue; OffValue = offValue; OnValue = onValue; }
    public bool InitialValue { get; }
    public bool CurrentValue { get; set; }
    internal string OffValue { get; }
    internal string OnValue { get; }
  }

  public class CommandLineOption
  {
    internal CommandLineOption(int index, string englishName) { Index = index; EnglishName = englishName; }
    public int Index { get; }
    public string EnglishName { get; }
    internal OptionToggle Toggle;
  }

  /// <summary>What all the Get* classes share: the prompt, the options, and reading an answer from the host's script.</summary>
  public abstract class GetBaseClass : IDisposable
  {
    readonly List<CommandLineOption> m_options = new List<CommandLineOption>();
    protected string Prompt { get; private set; }
    internal bool AcceptNothingValue { get; set; }
    GetResult m_result = GetResult.NoResult;
    public void SetCommandPrompt(string prompt) => Prompt = prompt;
    public int AddOptionToggle(string englishName, ref OptionToggle toggleValue) => Add(new CommandLineOption(m_options.Count + 1, englishName) { Toggle = toggleValue });
    int Add(CommandLineOption o) { m_options.Add(o); return o.Index; }
    public Result CommandResult() => m_result switch
    {
      GetResult.Cancel => Commands.Result.Cancel,
      GetResult.Nothing => Commands.Result.Nothing,
      GetResult.NoResult => Commands.Result.Nothing,
      _ => Commands.Result.Success,
    };
    /// <summary>
    /// Does nothing in this stub; in RhinoCommon, Dispose frees the native getter behind the
    /// object.
    /// </summary>
    public virtual void Dispose() { }

    /// <summary>Reads answers until one is not an option: options are applied and reported as GetResult.Option.</summary>
    internal GetResult Ask(string suffix, Func<object, GetResult> interpret)
    {
      var opts = m_options.Count == 0 ? "" : " (" + string.Join(" ", m_options.Select(Describe)) + ")";
      var a = HostScript.Next(Prompt + opts + suffix);
      if (a == HostScript.Cancel) return m_result = GetResult.Cancel;
      if (a == HostScript.Enter) return m_result = GetResult.Nothing;
      if (a is string s && TryOption(s)) return m_result = GetResult.Option;
      return m_result = interpret(a);
    }
    static string Describe(CommandLineOption o) =>
      o.EnglishName + "=" + (o.Toggle.CurrentValue ? o.Toggle.OnValue : o.Toggle.OffValue);
    bool TryOption(string answer)
    {
      var parts = answer.TrimStart('_').Split(new[] { '=' }, 2);
      var o = m_options.FirstOrDefault(x => string.Equals(x.EnglishName, parts[0], StringComparison.OrdinalIgnoreCase));
      if (o == null) return false;
      var value = parts.Length > 1 ? parts[1].TrimStart('_') : null;
      o.Toggle.CurrentValue = value == null ? !o.Toggle.CurrentValue : string.Equals(value, o.Toggle.OnValue, StringComparison.OrdinalIgnoreCase) || (!string.Equals(value, o.Toggle.OffValue, StringComparison.OrdinalIgnoreCase) && bool.TryParse(value, out var b) && b);
      return true;
    }
  }

  public class GetOption : GetBaseClass
  {
    public GetResult Get() => Ask("", a => GetResult.NoResult);
  }

  public class GetPointDrawEventArgs : EventArgs
  {
    internal GetPointDrawEventArgs(GetPoint source, Point3d point) { Source = source; CurrentPoint = point; }
    public GetPoint Source { get; }
    public Point3d CurrentPoint { get; }
    public Display.DisplayPipeline Display { get; } = new Display.DisplayPipeline();
  }

  public class GetPoint : GetBaseClass
  {
    Point3d m_point = Point3d.Unset;
    public Point3d Point() => m_point;
    public event EventHandler<GetPointDrawEventArgs> DynamicDraw;
    /// <summary>Called with each picked point (Rhino calls it as the mouse moves); draws nothing here.</summary>
    protected virtual void OnDynamicDraw(GetPointDrawEventArgs e) => DynamicDraw?.Invoke(this, e);
    public GetResult Get() => Get(false);
    /// <summary>
    /// The onMouseUp argument is ignored because the point comes straight from the script; in
    /// RhinoCommon, true makes the point get picked when the mouse button is released rather than
    /// pressed.
    /// </summary>
    public GetResult Get(bool onMouseUp)
    {
      return Ask("", a =>
      {
        if (a is Point3d p) { m_point = p; OnDynamicDraw(new GetPointDrawEventArgs(this, p)); return GetResult.Point; }
        return GetResult.NoResult;
      });
    }
  }

  public class GetObject : GetBaseClass
  {
    readonly List<ObjRef> m_objects = new List<ObjRef>();
    GetObjectGeometryFilter m_filter;
    public ObjectType GeometryFilter { get; set; } = ObjectType.AnyObject;
    /// <summary>
    /// GroupSelect, SubObjectSelect and DeselectAllBeforePostSelect are stored but nothing here
    /// reads them, so picking never expands groups or picks subobjects as RhinoCommon can.
    /// </summary>
    public bool GroupSelect { get; set; }
    public bool SubObjectSelect { get; set; }
    public bool DeselectAllBeforePostSelect { get; set; }
    /// <summary>
    /// This stub does not model preselection: ObjectsWerePreselected is always false and
    /// EnablePreSelect, EnableClearObjectsOnEntry and EnableUnselectObjectsOnExit have empty
    /// bodies, while RhinoCommon can take objects selected before the prompt and clear or unselect
    /// them on entry and exit.
    /// </summary>
    public bool ObjectsWerePreselected => false;
    public int ObjectCount => m_objects.Count;
    public ObjRef Object(int index) => m_objects[index];
    public ObjRef[] Objects() => m_objects.ToArray();
    public void EnablePreSelect(bool enable, bool ignoreUnacceptablePreselectedObjects) { }
    public void EnableClearObjectsOnEntry(bool enable) { }
    public void EnableUnselectObjectsOnExit(bool enable) { }
    public void SetCustomGeometryFilter(GetObjectGeometryFilter filter) => m_filter = filter;
    public virtual bool CustomGeometryFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex componentIndex) => m_filter?.Invoke(rhObject, geometry, componentIndex) ?? true;
    public GetResult Get() => GetMultiple(1, 1);
    /// <summary>Picks the answered objects of the active document that pass the filters; max 0 means any number.</summary>
    public GetResult GetMultiple(int minimumNumber, int maximumNumber)
    {
      m_objects.Clear();
      return Ask("", a =>
      {
        var items = a is System.Collections.IEnumerable e && !(a is string) ? e.Cast<object>() : new[] { a };
        foreach (var item in items)
        {
          var o = item switch { ObjRef r => r.Object(), RhinoObject ro => ro, Guid g => RhinoDoc.ActiveDoc.Objects.FindId(g), string s when Guid.TryParse(s, out var g2) => RhinoDoc.ActiveDoc.Objects.FindId(g2), _ => null };
          if (o == null || (o.ObjectType & GeometryFilter) == 0 || !CustomGeometryFilter(o, o.Geometry, ComponentIndex.Unset)) continue;
          m_objects.Add(new ObjRef(o));
          if (maximumNumber > 0 && m_objects.Count >= maximumNumber) break;
        }
        return m_objects.Count >= System.Math.Max(1, minimumNumber) ? GetResult.Object : GetResult.Nothing;
      });
    }
  }
}
