using ElviDex.Public.Logging;

namespace ElviDex.Common.Rhino.Logging
{
  /// <summary>
  ///   A log message reporter writing to the Rhino command line.
  /// </summary>
  public interface ILogMessageReporterRhinoConsolePublic : ILogMessageReporter
  {
    LogMessageLevel MinLevel { get; set; }
  }
}
