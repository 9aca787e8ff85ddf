using Grasshopper.Kernel;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using DalraDor.Service.Interfaces;

namespace DalraDor.ParameterComponents
{
  /// <summary>
  /// Common interface for all parameter components
  /// </summary>
  public interface ISdParam
  {
    /// <summary>
    /// Retrieve the documentation path for this parameter
    /// </summary>
    string GetDocumentationPath();
  }
}
