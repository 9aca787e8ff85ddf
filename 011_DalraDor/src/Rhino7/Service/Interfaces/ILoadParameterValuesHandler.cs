using System.Linq;

namespace DalraDor.Service.Interfaces
{
  /// <summary>
  /// Interface for handling loading of parameter values from JSON and savedstate files
  /// </summary>
  public interface ILoadParameterValuesHandler
  {
    /// <summary>
    /// Load parameter values from imported JSON
    /// </summary>
    void LoadJsonParameters();

    /// <summary>
    /// Load parameter values from savedstate files
    /// </summary>
    void LoadSavedStateParameters();
  }
}
