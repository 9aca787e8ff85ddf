using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces;

/// <summary>
/// Resource interface representing log.
/// </summary>
public interface IGeometryBackendSystemApi
{
    /// <summary>
    /// Send a log message
    /// </summary>
    /// <param name="sessionId">id of a session</param>
    /// <param name="body">The <see cref="RequestLogMessageDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Log(string sessionId, RequestLogMessageDto body);

    /// <summary>
    /// Delete the model and all of its assets from the Geometry Backend.
    ///
    /// For this to succeed, delete all session ticket and all sessions first.
    /// </summary>
    /// <param name="modelId">id of a model. The resource must exist.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> PruneModel(string modelId);

    /// <summary>
    /// Authorize a group of models.
    /// </summary>
    /// <param name="body">The <see cref="RequestAuthorizationGroupDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> AuthGroup(RequestAuthorizationGroupDto body);

    /// <summary>
    /// Get system information about the Geometry Backend.
    /// </summary>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> GetMinionInfo();

    /// <summary>
    /// Get system information about the Geometry Backend.
    /// </summary>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> GetWorkersInfo();
}
