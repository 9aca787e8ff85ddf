/*
 * Forwards system and logging calls to the shared GeometryBackendBaseApi. A log message is posted
 * under a session, a model is pruned with a DELETE on its system path, an authorization group is
 * posted to auth_group, and minion and worker information is read with GETs. Only Log is tied to a
 * session; the other calls address a single model or the backend as a whole.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;

namespace ElviDex.SDK.GeometryBackend.Resources;

/// <summary>
/// Resource class representing log.
/// </summary>
internal class GeometryBackendSystemApi : IGeometryBackendSystemApi
{
    /// <summary>
    /// This is the parent API object that performs every request built in this class; it is set
    /// only in the constructor.
    /// </summary>
    private GeometryBackendBaseApi api;

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="api">Reference to parent <see cref="GeometryBackendBaseApi"/> object.</param>
    internal GeometryBackendSystemApi(GeometryBackendBaseApi api)
    {
        this.api = api;
    }

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> Log(string sessionId, RequestLogMessageDto body)
        => api.Post<GeometryBackendResultDto, RequestLogMessageDto>(
            $"session/{sessionId}/log/message", null, body
        );

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> PruneModel(string modelId)
        => api.Delete<GeometryBackendResultDto>($"system/model/{modelId}");

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> AuthGroup(RequestAuthorizationGroupDto body)
        => api.Post<GeometryBackendResultDto, RequestAuthorizationGroupDto>(
            $"auth_group", null, body
        );

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> GetMinionInfo()
        => api.Get<GeometryBackendResultDto>("system/minions/info");

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> GetWorkersInfo()
        => api.Get<GeometryBackendResultDto>("system/workers/info");
}
