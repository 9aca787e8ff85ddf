// Stand-in for RhinoCommon's RhinoApp (Rhino): the command line is standard output; RunScript runs a loaded
// plug-in's command by name (with the rest of the script as its answers) or hands the script to the host's
// handler (Rhino.Runtime.HostScript.CommandHandler). Work "invoked on the UI thread" from another thread is handed to
// the thread the host makes Rhino's UI thread, which runs it when it is free (on that thread, it runs at once); the
// host raises Idle.
using Rhino.Runtime;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Grasshopper")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Host")]

namespace Rhino
{
  public static class RhinoApp
  {
    static readonly object s_lock = new object();
    public static Version Version => new Version(8, 0, 0, 0);
    /// <summary>
    /// Stays null until the host calls SetUiThread. Until then InvokeRequired is false on every
    /// thread, so InvokeOnUiThread runs the work at once on the caller. Rhino always has a UI
    /// thread.
    /// </summary>
    static System.Threading.Thread s_uiThread;
    static Action<Action> s_postToUiThread;
    /// <summary>Whether the calling thread is not Rhino's UI thread.</summary>
    public static bool InvokeRequired => s_uiThread != null && s_uiThread != System.Threading.Thread.CurrentThread;

    public static void Write(string message) { lock (s_lock) Console.Out.Write(message); }
    public static void WriteLine(string message) { lock (s_lock) Console.Out.WriteLine(message); }
    public static void WriteLine(string format, params object[] args) => WriteLine(string.Format(format, args));
    public static void WriteLine(string format, object arg0) => WriteLine(string.Format(format, arg0));

    public static void InvokeOnUiThread(Delegate method, params object[] args)
    {
      if (!InvokeRequired) { method.DynamicInvoke(args); return; }
      System.Threading.Interlocked.Increment(ref s_pendingUiWork);
      s_postToUiThread(() => { try { method.DynamicInvoke(args); } finally { System.Threading.Interlocked.Decrement(ref s_pendingUiWork); } });
    }
    static int s_pendingUiWork;
    /// <summary>How much of the work handed to the UI thread has not run yet.</summary>
    internal static int PendingUiWork => s_pendingUiWork;
    /// <summary>Called by the host on the thread it makes Rhino's UI thread, with what hands work to that thread's message loop.</summary>
    internal static void SetUiThread(Action<Action> post) { s_uiThread = System.Threading.Thread.CurrentThread; s_postToUiThread = post; }
    public static event EventHandler Idle;
    public static event EventHandler Closing;
    /// <summary>Raised by the host when it is idle (Rhino raises Idle from its message loop).</summary>
    public static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);
    /// <summary>Raised by the host when it shuts down.</summary>
    public static void RaiseClosing() => Closing?.Invoke(null, EventArgs.Empty);

    public static bool RunScript(string script, bool echo) => RunScript(RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0, script, echo);
    public static bool RunScript(uint documentSerialNumber, string script, bool echo)
    {
      if (echo) WriteLine("Command: " + script);
      var tokens = HostScript.Tokenize(script);
      if (tokens.Count == 0) return true;
      var doc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber) ?? RhinoDoc.ActiveDoc;
      var command = Commands.Command.Find(HostScript.CommandName(tokens[0]));
      if (command != null)
      {
        HostScript.AnswerFirst(tokens.Skip(1).Select(HostScript.ScriptToken));
        var result = command.Execute(doc, Commands.RunMode.Scripted);
        return result == Commands.Result.Success || result == Commands.Result.Nothing;
      }
      if (HostScript.CommandHandler != null) return HostScript.CommandHandler(doc, script);
      WriteLine("Unknown command: " + tokens[0]);
      return false;
    }
  }
}

namespace Rhino.Runtime
{
  /// <summary>
  /// The stand-in's hook for the host program, which plays the user: it queues the answers to prompts
  /// (Rhino.Input.Custom.Get*, RhinoGet, the Rhino.UI dialogs) and answers the scripts RhinoApp.RunScript does not
  /// find a loaded command for. Answers are taken in order; an empty queue answers Enter.
  /// </summary>
  public static class HostScript
  {
    /// <summary>Answer: press Enter (accept the default, finish a multiple selection).</summary>
    public static readonly object Enter = new Marker("Enter");
    /// <summary>Answer: press Escape.</summary>
    public static readonly object Cancel = new Marker("Cancel");
    static readonly LinkedList<object> s_answers = new LinkedList<object>();

    /// <summary>
    /// Queues answers: a Point3d for a point, a Guid/RhinoObject/ObjRef (or an array of them) for objects, a string for
    /// text, a file name, an option ("Name" clicks it, "Name=Value" sets a toggle, number or list option), a number, a
    /// bool, a Rhino.UI.ShowMessageResult for a message box, Enter or Cancel.
    /// </summary>
    public static void Answer(params object[] answers) { lock (s_answers) foreach (var a in answers) s_answers.AddLast(a); }
    internal static void AnswerFirst(IEnumerable<object> answers) { lock (s_answers) { var node = s_answers.First; foreach (var a in answers) { if (node == null) s_answers.AddLast(a); else s_answers.AddBefore(node, a); } } }
    public static void Clear() { lock (s_answers) s_answers.Clear(); }
    public static int PendingAnswers { get { lock (s_answers) return s_answers.Count; } }
    /// <summary>Answers the scripts no loaded command takes (e.g. Rhino's own -_Export, -_Open); returns the script's success.</summary>
    public static Func<RhinoDoc, string, bool> CommandHandler { get; set; }

    /// <summary>Takes the next answer for a prompt (written to the command line as Rhino would show it).</summary>
    internal static object Next(string prompt)
    {
      object a;
      lock (s_answers) { if (s_answers.Count == 0) a = Enter; else { a = s_answers.First.Value; s_answers.RemoveFirst(); } }
      RhinoApp.WriteLine((prompt ?? "") + ": " + (a is Marker ? a.ToString() : Describe(a)));
      return a;
    }
    static string Describe(object a) => a is System.Collections.IEnumerable e && !(a is string) ? string.Join(" ", e.Cast<object>()) : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture);

    internal static List<string> Tokenize(string script)
    {
      var tokens = new List<string>(); var cur = new System.Text.StringBuilder(); bool quoted = false, any = false;
      foreach (var c in script ?? "")
      {
        if (c == '"') { quoted = !quoted; any = true; continue; }
        if (char.IsWhiteSpace(c) && !quoted) { if (any) tokens.Add(cur.ToString()); cur.Clear(); any = false; continue; }
        cur.Append(c); any = true;
      }
      if (any) tokens.Add(cur.ToString());
      return tokens;
    }
    internal static string CommandName(string token) => token.TrimStart('-', '_', '!', '\'');
    internal static object ScriptToken(string token)
    {
      var t = token.TrimStart('_');
      if (t.Equals("Enter", StringComparison.OrdinalIgnoreCase)) return Enter;
      if (t.Equals("Cancel", StringComparison.OrdinalIgnoreCase) || t.Equals("Escape", StringComparison.OrdinalIgnoreCase)) return Cancel;
      return token.StartsWith("_") ? t : token;
    }

    sealed class Marker { readonly string m_name; public Marker(string name) { m_name = name; } public override string ToString() => "<" + m_name + ">"; }
  }
}

// Namespaces the project imports without using any of their types.
namespace Rhino.Runtime.InteropWrappers { internal static class NamespaceAnchor { } }
namespace Rhino.ApplicationSettings { internal static class NamespaceAnchor { } }
