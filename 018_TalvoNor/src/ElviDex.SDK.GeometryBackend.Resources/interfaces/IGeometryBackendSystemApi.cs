using System.Threading.Tasks;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces;

/// <summary>
/// SDK equivalent for the REST API resource /geometry-backend/system
/// </summary>
public interface IGeometryBackendSystemApi
{
  /// <summary>
  /// Log a message
  /// </summary>
  public Task<GeometryBackendResultDto> Log(string sessionId, RequestLogMessageDto body);

  /// <summary>
  /// Remove all modelstates that are not referenced by any session or have any data stored for them 
  /// on the archive for the given model.
  /// </summary>
  public Task<GeometryBackendResultDto> PruneModel(string modelId);

  /// <summary>
  /// Request authorization from geometry backend
  /// </summary>
  public Task<GeometryBackendResultDto> AuthGroup(RequestAuthorizationGroupDto body);

  /// <summary>
  /// Get info about the workers in the minion
  /// </summary>
  public Task<GeometryBackendResultDto> GetMinionInfo();

  /// <summary>
  /// Return the list of workers and details as well as worker pool status, capacity and more.
  /// </summary>
  public Task<GeometryBackendResultDto> GetWorkersInfo();
}
