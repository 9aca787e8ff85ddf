namespace DalraDor.Service.Interfaces
{
  /// <summary>
  /// Abstract representation of inter-component services
  /// </summary>
  public interface IInternalServices
  {
    /// <summary>
    /// Service to upload documents
    /// </summary>
    IUploadService UploadService { get; }
  }
}
