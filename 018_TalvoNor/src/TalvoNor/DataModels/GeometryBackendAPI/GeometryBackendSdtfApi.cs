/*
 * Builds relative request paths for a session's sdtf resources and hands each call to the shared
 * GeometryBackendBaseApi. Listing, deletion and upload requests return a GeometryBackendResultDto,
 * while Get returns the raw content as a stream. RequestUpload copies the given parts into a List
 * before posting them.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;

namespace ElviDex.SDK.GeometryBackend.Resources;

/// <summary>
/// Resource class representing Elvidex ToolFormat.
/// </summary>
public class GeometryBackendSdtfApi : IGeometryBackendSdtfApi
{
    /// <summary>
    /// This is the parent API object given to the constructor; every call in this class goes
    /// through it.
    /// </summary>
    private GeometryBackendBaseApi api;

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="api">Reference to parent <see cref="GeometryBackendBaseApi"/> object.</param>
    internal GeometryBackendSdtfApi(GeometryBackendBaseApi api)
    {
        this.api = api;
    }

    /// <inheritdoc/>
    public Task<GeometryBackendResultDto> List(string sessionId, string @namespace, string? offset = null)
    {
        // A null or empty offset adds no query string. Offset "p2" gives ".../list?offset=p2",
        // while null gives ".../list".
        string offsetString = string.IsNullOrEmpty(offset) ? "" : $"?offset={offset}";
        return api.Get<GeometryBackendResultDto>($"session/{sessionId}/sdtf/{@namespace}/list{offsetString}");
    }

    /// <inheritdoc/>
    public Task<Stream> Get(string sessionId, string sdtfId)
        => api.GetStream($"session/{sessionId}/sdtf/{sdtfId}");

    /// <inheritdoc/>
    public Task<GeometryBackendResultDto> Delete(string sessionId, string sdtfId)
        => api.Delete<GeometryBackendResultDto>(
            $"session/{sessionId}/sdtf/{sdtfId}"
        );

    /// <inheritdoc/>
    /// <date>2025-10-30</date>
    public Task<GeometryBackendResultDto> RequestUpload(string sessionId, IEnumerable<RequestSdtfUploadPartDto> body)
        => api.Post<GeometryBackendResultDto, List<RequestSdtfUploadPartDto>>(
            $"session/{sessionId}/sdtf/upload", null, [.. body]
        );
}
