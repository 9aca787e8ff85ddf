using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Vetting
{
  /// <summary>
  /// A wrapper for a list of SdRuntimeMessages
  /// produced when vetting a SD grasshopper
  /// definition. 
  /// </summary>
  public class SdVettingReport : ISdVettingReport
  {
    /// <summary>
    /// Runtime fatal errors containing 
    /// a surface panel in the vetting result image panel
    /// </summary>
    public IEnumerable<ISdRuntimeMessage> IdeFatalErrors { get; private set; }

    /// <summary>
    /// Runtime fatal errors containing 
    /// an error triangle in the vetting result image panel
    /// </summary>
    public IEnumerable<ISdRuntimeMessage> GhFatalErrors { get; private set; }

    /// <summary>
    /// Runtime warnings containing a surface panel in the 
    /// vetting result image panel
    /// </summary>
    public IEnumerable<ISdRuntimeMessage> IdeWarnings { get; private set; }

    /// <summary>
    /// Runtime warnings containing an error trianagle in 
    /// the vetting result image panel
    /// </summary>
    public IEnumerable<ISdRuntimeMessage> GhWarnings { get; private set; }

    /// <summary>
    /// The raw list of runtime messages 
    /// </summary>
    public IEnumerable<ISdRuntimeMessage> AllRuntimeMessages { get; private set; }

    /// <summary>
    /// Gets the vetting result status
    /// </summary>
    public SdVettingStatus Status
    {
      get {
        if (IdeFatalErrors.Count() > 0)
          return SdVettingStatus.ERROR;
        if (GhFatalErrors.Count() > 0)
          return SdVettingStatus.ERROR;
        if (IdeWarnings.Count() > 0)
          return SdVettingStatus.WARNING;
        if (GhWarnings.Count() > 0)
          return SdVettingStatus.WARNING;
        return SdVettingStatus.SUCCESS;
      }
    }

    public SdVettingReport(IEnumerable<ISdRuntimeMessage> errorsAndWarnings)
    {
      IdeFatalErrors = new List<ISdRuntimeMessage>();
      GhFatalErrors = new List<ISdRuntimeMessage>();
      IdeWarnings = new List<ISdRuntimeMessage>();
      GhWarnings = new List<ISdRuntimeMessage>();
      AllRuntimeMessages = new List<ISdRuntimeMessage>();

      List<string> allWords = new List<string>();

      foreach (var er in errorsAndWarnings)
      {
        if (!allWords.Contains(er.Message))
        {
          //raw collection
          ((List<ISdRuntimeMessage>)AllRuntimeMessages).Add(er);
          allWords.Add(er.Message);

          if (er.Severity == SdRuntimeMessageSeverity.ERROR)
          {
            if (er.Origin == SdRuntimeMessageOrigin.IDE_RUNTIME)
              ((List<ISdRuntimeMessage>)IdeFatalErrors).Add(er);
            else if (er.Origin == SdRuntimeMessageOrigin.GH_RUNTIME)
              ((List<ISdRuntimeMessage>)GhFatalErrors).Add(er);
          }
          else if (er.Severity == SdRuntimeMessageSeverity.WARNING)
          {
            if (er.Origin == SdRuntimeMessageOrigin.IDE_RUNTIME)
              ((List<ISdRuntimeMessage>)IdeWarnings).Add(er);
            else if (er.Origin == SdRuntimeMessageOrigin.GH_RUNTIME)
              ((List<ISdRuntimeMessage>)GhWarnings).Add(er);
          }
        }
      }
    }
  }
}
