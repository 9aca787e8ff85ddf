// Stand-in for Rhino's UI thread, and for a user at the windows on it. One thread of the host makes the windows and runs
// Windows Forms' message loop, as Rhino's UI thread does: what plug-ins hand to it from other threads
// (RhinoApp.InvokeOnUiThread, Control.Invoke and BeginInvoke) runs there when it is free, and no two threads draw at once.
// The host plays the user from its own thread: each action (a load, a solution, a click, a command) runs on the UI thread,
// and the Windows Forms dialogs the action opens are answered from the host's answers (Rhino.Runtime.HostScript), as a
// user answers them: a file dialog gets the file name typed into its name box and its Open or Save button pressed, a
// message box the button of the answer's text; Cancel cancels, Enter presses the dialog's default button.
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Rhino;
using Rhino.Runtime;

namespace Host
{
  public static class UiThread
  {
    static readonly object s_lock = new object();
    static Control s_control;

    /// <summary>Starts the UI thread once: its message loop runs until the host exits.</summary>
    static Control UiControl()
    {
      lock (s_lock)
      {
        if (s_control != null) return s_control;
        var ready = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
          Application.ThreadException += (s, e) => RhinoApp.WriteLine("Error on the UI thread: " + (e.Exception.InnerException ?? e.Exception));
          s_control = new Control();
          _ = s_control.Handle;
          RhinoApp.SetUiThread(work => s_control.BeginInvoke(work));
          ready.Set();
          Application.Run();
        }) { IsBackground = true, Name = "UI" };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        ready.Wait();
        return s_control;
      }
    }

    /// <summary>Runs a user's action on the UI thread and waits for it, answering the dialogs it opens.</summary>
    public static void Run(Action action) => Run<object>(() => { action(); return null; });

    public static T Run<T>(Func<T> action)
    {
      var control = UiControl();
      if (!control.InvokeRequired) return action();
      T result = default;
      ExceptionDispatchInfo error = null;
      var done = new ManualResetEventSlim();
      control.BeginInvoke((Action)(() =>
      {
        try { result = action(); }
        catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
        finally { done.Set(); }
      }));
      while (!done.Wait(100)) control.Invoke((Action)AnswerDialog);
      error?.Throw();
      return result;
    }

    /// <summary>Waits until Rhino is idle: the work handed to the UI thread has run, then Idle is raised there.</summary>
    public static void Idle()
    {
      do Run(RhinoApp.RaiseIdle); while (RhinoApp.PendingUiWork > 0);
    }

    static IEnumerable<Control> All(Control c) =>
      c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    static string Text(ButtonBase b) => b.Text.Replace("&", "");

    /// <summary>Answers the dialog shown last, if one is shown, with the next answer.</summary>
    static void AnswerDialog()
    {
      var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
      if (dialog == null) return;
      var buttons = All(dialog).OfType<Button>().Where(b => b.Visible && b.Enabled).ToList();
      // a file dialog's name box: the one text field of its combo boxes
      var nameBox = All(dialog).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
      var answer = HostScript.Next("[" + dialog.Text + "] " + (nameBox != null ? "File name <" + nameBox.Text + ">" : string.Join(", ", buttons.Select(Text))));
      Button Named(string text) => buttons.FirstOrDefault(b => string.Equals(Text(b), text, StringComparison.OrdinalIgnoreCase));
      if (answer == HostScript.Cancel)
      {
        if (Named("Cancel") is Button cancel) cancel.PerformClick(); else dialog.Close();
        return;
      }
      var text = answer == HostScript.Enter ? null : Convert.ToString(answer, System.Globalization.CultureInfo.InvariantCulture);
      if (text != null && Named(text) is Button button) { button.PerformClick(); return; }
      if (text != null && nameBox != null) nameBox.Text = Path.GetFullPath(text);
      (Named("Open") ?? Named("Save") ?? dialog.AcceptButton as Button ?? buttons.FirstOrDefault())?.PerformClick();
    }
  }
}
