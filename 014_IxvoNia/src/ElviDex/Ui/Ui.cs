using Rhino;
using Rhino.UI;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace ElviDex.Public.Rhino.Ui
{
    public class RhinoAppUtils
    {
        public static Tresult InvokeOnRhinoUiThread<Tresult>(Func<Tresult> func)
        {
            if (!RhinoApp.InvokeRequired) return func.Invoke();

            TaskCompletionSource<Tresult> taskCompletionSource = new TaskCompletionSource<Tresult>();
            RhinoApp.InvokeOnUiThread(new Action(() =>
            {
                try
                {
                    var result = func.Invoke();
                    taskCompletionSource.SetResult(result);
                }
                catch (Exception ex)
                {
                    taskCompletionSource.SetException(ex);
                }
            }));
            taskCompletionSource.Task.Wait();
            if (taskCompletionSource.Task.Exception != null) throw taskCompletionSource.Task.Exception;
            return taskCompletionSource.Task.Result;
        }
    }

    /// <summary>
    /// All UI interaction with Rhino should occur from the application's main UI thread
    /// </summary>
    public class RhinoUiUtils
    {
        public static ShowMessageResult DisplayError(Exception ex, string message, string title = null, object parent = null)
        {
            // The object "parent" will be passed to the OS MessageBox
            return Dialogs.ShowMessage(parent,
               message + Environment.NewLine + ex,
               title ?? "ElviDex Error",
               ShowMessageButton.OK,
               ShowMessageIcon.Error);
        }

        public static ShowMessageResult DisplayError(string message, string title = null, object parent = null)
        {
            // The object "parent" will be passed to the OS MessageBox
            return Dialogs.ShowMessage(parent,
               message,
               title ?? "ElviDex Error",
               ShowMessageButton.OK,
               ShowMessageIcon.Error);
        }

        public static ShowMessageResult DisplayInfoMessage(string message, string title, object parent = null)
        {
            // The object "parent" will be passed to the OS MessageBox
            return Dialogs.ShowMessage(parent,
               message,
               title,
               ShowMessageButton.OK,
               ShowMessageIcon.Information);
        }

        public static ShowMessageResult DisplayWarningMessage(string message, string title, object parent = null)
        {
            // The object "parent" will be passed to the OS MessageBox
            return Dialogs.ShowMessage(parent,
               message ,
               title,
               ShowMessageButton.OK,
               ShowMessageIcon.Warning);
        }

        public static ShowMessageResult DisplayYesNoMessage(string message, string title, object parent = null)
        {
            // The object "parent" will be passed to the OS MessageBox
            return Dialogs.ShowMessage(parent,
               message,
               title,
               ShowMessageButton.YesNo,
               ShowMessageIcon.Question);
        }

        public static void WriteLine(string message)
        {
            RhinoApp.WriteLine(message);
        }

        public static void OpenUrl(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true, CreateNoWindow = true });
        }

    }
}
