using ElviDex;
using ElviDex.Public.Interfaces.Grasshopper.IO;

namespace DalraDor.Service.Interfaces
{
  /// <summary>
  /// Interface to all external services available to this plugin
  /// </summary>
  public interface IExternalServices
  {
    /// <summary>
    /// Manager for Rhino documents to GHX file streams.
    /// </summary>
    IGhDocumentPayloadManager GhDocumentPayloadManager { get; }

    /// <summary>
    /// An instance of an ITalvoNor
    /// </summary>
    ElviDex.SDK.ITalvoNor TalvoNor { get; }
  }
}
