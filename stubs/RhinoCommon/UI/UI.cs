// Stand-in for RhinoCommon's dialogs and status bar (Rhino.UI): there is no screen; each dialog writes its text to the
// command line and takes its answer from the host's script (Rhino.Runtime.HostScript).
using Rhino.Runtime;

namespace Rhino.UI
{
  public enum ShowMessageButton { OK = 0, OKCancel = 1, AbortRetryIgnore = 2, YesNoCancel = 3, YesNo = 4, RetryCancel = 5 }
  public enum ShowMessageIcon { None = 0, Error = 16, Question = 32, Warning = 48, Information = 64 }
  public enum ShowMessageResult { OK = 1, Cancel = 2, Abort = 3, Retry = 4, Yes = 6, No = 7 }
  public enum ShowMessageDefaultButton { Button1 = 0 }
  public enum ShowMessageOptions { None = 0 }

  public static class Dialogs
  {
    public static ShowMessageResult ShowMessage(string message, string title, ShowMessageButton buttons, ShowMessageIcon icon) => ShowMessage(null, message, title, buttons, icon);
    public static ShowMessageResult ShowMessage(object parent, string message, string title, ShowMessageButton buttons, ShowMessageIcon icon) =>
      ShowMessage(parent, message, title, buttons, icon, ShowMessageDefaultButton.Button1, ShowMessageOptions.None, ShowMessageMode.ApplicationModal);
    public static ShowMessageResult ShowMessage(object parent, string message, string title, ShowMessageButton buttons, ShowMessageIcon icon, ShowMessageDefaultButton defaultButton, ShowMessageOptions options, ShowMessageMode mode)
    {
      // The parent, icon, default button, options and mode are ignored here, where Rhino shows a
      // message box; an answer that is neither a result, Cancel nor a result name gives the first
      // button.
      var first = buttons switch { ShowMessageButton.YesNo => ShowMessageResult.Yes, ShowMessageButton.YesNoCancel => ShowMessageResult.Yes, ShowMessageButton.AbortRetryIgnore => ShowMessageResult.Abort, ShowMessageButton.RetryCancel => ShowMessageResult.Retry, _ => ShowMessageResult.OK };
      var a = HostScript.Next("[" + title + "] " + message + " (" + buttons + ")");
      if (a is ShowMessageResult r) return r;
      if (a == HostScript.Cancel) return buttons == ShowMessageButton.YesNo ? ShowMessageResult.No : ShowMessageResult.Cancel;
      if (a is string s && Enum.TryParse(s.TrimStart('_'), true, out ShowMessageResult parsed)) return parsed;
      return first;
    }
    public static void ShowTextDialog(string message, string title) => RhinoApp.WriteLine("[" + title + "] " + message);
    public static bool ShowEditBox(string title, string message, string defaultText, bool multiline, out string text)
    {
      var a = HostScript.Next("[" + title + "] " + message);
      text = a == HostScript.Cancel ? null : a == HostScript.Enter ? defaultText : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture);
      return a != HostScript.Cancel;
    }
  }

  public enum ShowMessageMode { ApplicationModal = 0 }

  /// <summary>A file dialog answered with a file name (Cancel dismisses it), completed to a full path as a file dialog gives it.</summary>
  public abstract class FileDialogBase
  {
    public string FileName { get; set; }
    public string Filter { get; set; }
    public string Title { get; set; }
    public string InitialDirectory { get; set; }
    public string DefaultExt { get; set; }
    public bool MultiSelect { get; set; }
    protected bool Ask(string kind)
    {
      var a = HostScript.Next("[" + (Title ?? kind) + "] " + kind + " file" + (FileName == null ? "" : " <" + FileName + ">"));
      if (a == HostScript.Cancel) return false;
      if (a is string s) FileName = Path.GetFullPath(s);
      return FileName != null;
    }
  }

  public class OpenFileDialog : FileDialogBase
  {
    public bool ShowOpenDialog() => Ask("Open");
  }

  public class SaveFileDialog : FileDialogBase
  {
    public bool ShowSaveDialog() => Ask("Save");
  }

  public static class StatusBar
  {
    public static int ShowProgressMeter(int lowerLimit, int upperLimit, string label, bool embedLabel, bool showPercentComplete) { RhinoApp.WriteLine(label + " (" + lowerLimit + " - " + upperLimit + ")"); return 1; }
    /// <summary>
    /// The position is ignored and 1 is always returned, since the stub draws no meter.
    /// </summary>
    public static int UpdateProgressMeter(int position, bool absolute) => 1;
    public static void HideProgressMeter() { }
  }
}

namespace Rhino.UI
{
  public static class RhinoEtoApp
  {
    /// <summary>Rhino's main window; the stand-in has none.</summary>
    public static Eto.Forms.Window MainWindow => null;
  }

  public static class EtoExtensions
  {
    /// <summary>
    /// An empty body here, where Rhino applies its own styling to the window.
    /// </summary>
    public static void UseRhinoStyle(this Eto.Forms.Window window) { }
  }
}
