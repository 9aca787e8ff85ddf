using Grasshopper.Kernel;
using System.Threading.Tasks;

namespace DalraDor.Service.Interfaces
{
  /// <summary>
  /// Interface to define upload functionalities
  /// </summary>
  public interface IUploadService
  {
    /// <summary>
    /// Upload the definition
    /// </summary>
    Task UploadDocument(GH_Document document);
  }
}
