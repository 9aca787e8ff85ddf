using System.Collections.Generic;

namespace ElviDex.Public.Vetting
{
  /// <summary>
  /// Creates vetting reports (<see cref="SdVettingReport"/>) of runtime messages.
  /// </summary>
  public interface ISdVettingReportTypedFactory
  {
    ISdVettingReport CreateVettingReport(IEnumerable<ISdRuntimeMessage> errorsAndWarnings);
  }
}
