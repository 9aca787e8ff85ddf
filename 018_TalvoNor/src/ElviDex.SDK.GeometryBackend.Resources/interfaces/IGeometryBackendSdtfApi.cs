using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.DTO.Response;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces;

/// <summary>
/// SDK equivalent for the REST API resource /geometry-backend/{sessionId}/sdtf
/// </summary>
public interface IGeometryBackendSdtfApi
{
  /// <summary>
  /// List the SDTFs uploaded in the session, optionally filtered by namespace
  /// </summary>
  public Task<GeometryBackendResultDto> List(string sessionId, string @namespace, string? offset = null);

  /// <summary>
  /// Download an uploaded SDTF
  /// </summary>
  public Task<Stream> Get(string sessionId, string sdtfId);

  /// <summary>
  /// Delete an uploaded SDTF
  /// </summary>
  public Task<GeometryBackendResultDto> Delete(string sessionId, string sdtfId);

  /// <summary>
  /// Request upload of a SDTF
  /// </summary>
  public Task<GeometryBackendResultDto> RequestUpload(string sessionId, IEnumerable<RequestSdtfUploadPartDto> body);
}
