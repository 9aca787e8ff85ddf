using ElviDex.SDK.GeometryBackend.DTO;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces;

/// <summary>
/// SDK equivalent for the REST API resource /geometry-backend/state
/// </summary>
public interface IGeometryBackendModelStateApi
{
  /// <summary>
  /// Get state meta data
  /// </summary>
  public Task<GeometryBackendResultDto> Get(string modelStateId);
}
