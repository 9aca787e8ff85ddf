using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces;

/// <summary>
/// Resource interface representing Elvidex ToolFormat.
/// </summary>
public interface IGeometryBackendSdtfApi
{
    /// <summary>
    /// List the SDTF assets that this session provides.
    /// </summary>
    /// <param name="sessionId">id of session the SDTF assets belong to</param>
    /// <param name="namespace">Namespace</param>
    /// <param name="offset">Offset or null</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> List(string sessionId, string @namespace, string? offset = null);

    /// <summary>
    /// Download an SDTF.
    /// </summary>
    /// <param name="sessionId">id of a session the SDTF belongs to</param>
    /// <param name="sdtfId">id of the SDTF instance</param>
    /// <returns>The sdtf <see cref="Stream"/>.</returns>
    Task<Stream> Get(string sessionId, string sdtfId);

    /// <summary>
    /// Delete an SDTF.
    /// </summary>
    /// <param name="sessionId">id of a session the SDTF belongs to</param>
    /// <param name="sdtfId">id of the SDTF instance</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Delete(string sessionId, string sdtfId);


    /// <summary>
    /// Request a signed upload URL.
    /// </summary>
    /// <date>2025-10-30</date>
    /// <param name="sessionId">id of a session the SDTF assets belong to</param>
    /// <param name="body">An iterable of <see cref="RequestSdtfUploadPartDto"/></param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> RequestUpload(string sessionId, IEnumerable<RequestSdtfUploadPartDto> body);
}
