/*
 * Writes log messages to the Rhino command line, queuing the write onto the UI thread through
 * InvokeOnUiThread. ReportAsync only wraps the synchronous Report result in an already completed
 * task.
 */
using ElviDex.Public.Logging;
using System;
using System.Threading.Tasks;

namespace ElviDex.Common.Rhino.Logging
{
  /// <summary>
  ///   This message reporter writes the log messages to the Rhino command line.
  /// </summary>
  public class LogMessageReporterRhinoConsolePublicSingleton : ILogMessageReporterRhinoConsolePublic
  {
    public LogMessageLevel MinLevel { get; set; }

    public LogMessageReporterRhinoConsolePublicSingleton()
    {
      this.MinLevel = LogMessageLevel.Trace;
    }

    public Task<bool> ReportAsync(ILogMessage logMessage)
    {
      return Task.FromResult<bool>(this.Report(logMessage));
    }

    public bool Report(ILogMessage logMessage)
    {
      // Messages flagged ReportLocally skip both filters. Other messages are dropped if they
      // target the session or fall below MinLevel, which starts at Trace.
      if (!logMessage.ReportLocally)
      {
        if (logMessage.Target == LogMessageTarget.Session)
          return false;
        if (!logMessage.ShouldBeReported(this.MinLevel))
          return false;
      }
      global::Rhino.RhinoApp.InvokeOnUiThread(new VoidMethodDelegate(() =>
      {
        if (logMessage.PreferShortReporting)
        {
          global::Rhino.RhinoApp.WriteLine(Environment.NewLine + logMessage.ToStringShort(""));
        }
        else
        {
          string text = logMessage.ToString();
          // Long text goes out in 512-character pieces: Write for each full piece, then WriteLine
          // for the rest. For example, 1100 characters become 512, 512, then 76 that end the line.
          // Empty text writes nothing.
          int count = 512;
          while (text.Length > 0)
          {
            if (text.Length <= count)
            {
              global::Rhino.RhinoApp.WriteLine(text);
              break;
            }
            global::Rhino.RhinoApp.Write(text.Substring(0, count));
            text = text.Substring(count);
          }
        }
      }));
      return true;
    }

    private delegate void VoidMethodDelegate();
  }
}
