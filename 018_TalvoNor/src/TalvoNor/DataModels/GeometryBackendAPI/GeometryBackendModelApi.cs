/*
 * Wraps the model endpoints of the geometry backend. Each method builds a relative path under
 * model or model/{modelId} and hands it, with an optional body or headers, to the shared
 * GeometryBackendBaseApi, returning that task unchanged. Only QueryComputations does work of its
 * own, turning its optional filters into a query string. The viewer header set built in the
 * constructor is sent only by GetConfig; every other call passes no custom headers.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using ElviDex.SDK.Util;
using System.Text;

namespace ElviDex.SDK.GeometryBackend.Resources;

/// <summary>
/// Resource class representing models.
/// </summary>
public class GeometryBackendModelApi : IGeometryBackendModelApi
{
    /// <summary>
    /// Parent client that performs every HTTP call made here; it is set once in the constructor and
    /// is the only collaborator these methods use.
    /// </summary>
    private GeometryBackendBaseApi api;

    /// <summary>
    /// Custom headers for interactions with ElviDex viewers.
    /// </summary>
    HttpHeadersType viewerHeaders = new();

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="api">Reference to parent <see cref="GeometryBackendBaseApi"/> object.</param>
    internal GeometryBackendModelApi(GeometryBackendBaseApi api)
    {
        this.api = api;

        viewerHeaders = new HttpHeadersType();
        // Marked as a request header, this flag travels only with GetConfig, the one method that
        // passes viewerHeaders to the parent client.
        viewerHeaders.Add(
            "x-elvidex-useconfigversion",
            "true",
            HttpHeaderTypeEnum.Request
        );
    }

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> Get(string modelId)
        => api.Get<GeometryBackendResultDto>($"model/{modelId}");

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> Create(RequestModelDto body)
        => api.Post<GeometryBackendResultDto, RequestModelDto>($"model", null, body);

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> Patch(string modelId, RequestModelDto body)
        => api.Patch<GeometryBackendResultDto, RequestModelDto>($"model/{modelId}", null, body);

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> Delete(string modelId)
        => api.Delete<GeometryBackendResultDto>($"model/{modelId}");

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> GetConfig(string modelId)
        => api.Get<GeometryBackendResultDto>($"model/{modelId}/config", viewerHeaders);

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> CreateConfig<T>(string modelId, T data)
        where T : class
        => api.Post<GeometryBackendResultDto, T>($"model/{modelId}/config", null, data);

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> UpdateConfig<T>(string modelId, T data)
        where T : class
        => api.Patch<GeometryBackendResultDto, T>($"model/{modelId}/config", null, data);

    /// <inheritdoc />
    public Task<Stream> GetFile(string modelId)
        => api.GetStream($"model/{modelId}/file/download");

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> SetDefaultParams(string modelId, RequestCustomizationDto body)
        => api.Patch<GeometryBackendResultDto, RequestCustomizationDto>($"model/{modelId}/parameter/defval", null, body);

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> UpdateParameterDefinitions(string modelId, RequestParameterDefinitionDto body)
        => api.Patch<GeometryBackendResultDto, RequestParameterDefinitionDto>($"model/{modelId}/parameter", null, body);

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> QueryComputations(
        string modelId,
        string? timestampFrom = null,
        string? timestampTo = null,
        int? limit = null,
        bool? strictLimit = null,
        RequestModelComputationQueryOrder? order = null,
        RequestModelComputationQueryStatus? status = null,
        RequestModelComputationQueryType? type = null,
        string? offset = null)
    {
        // Starts with '?' so that the single-character removal at the end works in both cases:
        // when filters were added it drops the trailing '&', and when none were it drops the '?'
        // itself, leaving the path ending at computations.
        StringBuilder search = new("?");

        // Each filter that is set appends 'name=value&' in this fixed order, and null ones add
        // nothing. For example, limit=10 and strictLimit=true build
        // '?limit=10&strict_limit=true&', which is trimmed below to '?limit=10&strict_limit=true'.
        if (timestampFrom is not null)
        {
            search.Append($"timestamp_from={timestampFrom}&");
        }
        if (timestampTo is not null)
        {
            search.Append($"timestamp_to={timestampTo}&");
        }
        // Only HasValue is checked, so zero and negative limits are still sent.
        if (limit.HasValue)
        {
            search.Append($"limit={limit.Value}&");
        }
        if (strictLimit.HasValue)
        {
            // bool.ToString yields 'True' or 'False', so the value is lowercased to 'true' or
            // 'false'.
            search.Append($"strict_limit={strictLimit.Value.ToString().ToLower()}&");
        }
        if (order.HasValue)
        {
            // Enum filters are written with GetEnumMemberValue rather than the enum member's name.
            search.Append($"order={order.Value.GetEnumMemberValue()}&");
        }
        if (status.HasValue)
        {
            search.Append($"status={status.Value.GetEnumMemberValue()}&");
        }
        if (type.HasValue)
        {
            search.Append($"type={type.Value.GetEnumMemberValue()}&");
        }
        if (offset is not null)
        {
            // Offset is appended last, as given by the caller.
            search.Append($"offset={offset}&");
        }

        // Remove the last character: a trailing '&', or the lone '?' when no filter is set.
        search.Remove(search.Length - 1, 1);

        string searchString = search.ToString();
        // The query string is joined directly after 'computations' with no separator, so an empty
        // string yields the bare path.
        return api.Get<GeometryBackendResultDto>($"model/{modelId}/computations{searchString}");
    }

    /// <inheritdoc></inheritdoc>
    public Task<GeometryBackendResultDto> EnqueueCleanupExports(string modelId, string untilLastSeen)
        => api.Post<GeometryBackendResultDto>($"model/{modelId}/cleanup/export?untilLastSeen={untilLastSeen}");

    /// <inheritdoc></inheritdoc>
    public Task<GeometryBackendResultDto> EnqueueCleanupOutputs(string modelId, string untilLastSeen)
        => api.Post<GeometryBackendResultDto>($"model/{modelId}/cleanup/output?untilLastSeen={untilLastSeen}");

    /// <inheritdoc></inheritdoc>
    public Task<GeometryBackendResultDto> EnqueueCleanupTextures(string modelId, string untilLastSeen)
        => api.Post<GeometryBackendResultDto>($"model/{modelId}/cleanup/texture?untilLastSeen={untilLastSeen}");

    /// <inheritdoc></inheritdoc>
    public Task<GeometryBackendResultDto> GetCleanupStatus(string modelId)
        => api.Get<GeometryBackendResultDto>($"model/{modelId}/cleanup/status");
}
