using System.Collections.Generic;

namespace ElviDex.Public.Vetting
{
  /// <summary>
  /// The runtime messages of a vetted definition, sorted by severity and origin.
  /// </summary>
  public interface ISdVettingReport
  {
    IEnumerable<ISdRuntimeMessage> IdeFatalErrors { get; }
    IEnumerable<ISdRuntimeMessage> GhFatalErrors { get; }
    IEnumerable<ISdRuntimeMessage> IdeWarnings { get; }
    IEnumerable<ISdRuntimeMessage> GhWarnings { get; }
    IEnumerable<ISdRuntimeMessage> AllRuntimeMessages { get; }
    SdVettingStatus Status { get; }
  }
}
