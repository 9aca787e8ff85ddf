using System.IO;
using System.Threading.Tasks;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces;

/// <summary>
/// SDK equivalent for the REST API resource /geometry-backend/model
/// </summary>
public interface IGeometryBackendModelApi
{
  /// <summary>
  /// Get meta data of the model
  /// </summary>
  public Task<GeometryBackendResultDto> Get(string modelId);

  /// <summary>
  /// Create a model from a FBX or glTF file.
  /// </summary>
  public Task<GeometryBackendResultDto> Create(RequestModelDto body);

  /// <summary>
  /// Update a model with a FBX or glTF file. Replaces the stored file with the updated
  /// version and automatically triggers a remodel-call. 
  /// </summary>
  public Task<GeometryBackendResultDto> Patch(string modelId, RequestModelDto body);

  /// <summary>
  /// Removes the model from storage and releases all associated resources.
  /// </summary>
  public Task<GeometryBackendResultDto> Delete(string modelId);

  /// <summary>
  /// Return a configuration stored on the geometry backend
  /// </summary>
  public Task<GeometryBackendResultDto> GetConfig(string modelId);

  /// <summary>
  /// Create a configuration on the geometry backend that can be used to store SDK specific data
  /// </summary>
  public Task<GeometryBackendResultDto> CreateConfig<T>(string modelId, T data) where T : class;

  /// <summary>
  /// Update a configuration on the geometry backend that can be used to store SDK specific data
  /// </summary>
  public Task<GeometryBackendResultDto> UpdateConfig<T>(string modelId, T data) where T : class;

  /// <summary>
  /// Download a FBX or glTF file for later use
  /// </summary>
  public Task<Stream> GetFile(string modelId);

  /// <summary>
  /// Configure the default parameter values of a model.
  /// </summary>
  public Task<GeometryBackendResultDto> SetDefaultParams(string modelId, RequestCustomizationDto body);

  /// <summary>
  /// Configure the grasshopper definitions of a model.
  /// </summary>
  public Task<GeometryBackendResultDto> UpdateParameterDefinitions(string modelId, RequestParameterDefinitionDto body);

  /// <summary>
  /// Query computations of a model
  /// </summary>
  public Task<GeometryBackendResultDto> QueryComputations(
    string modelId, 
    string? timestampFrom = null, 
    string? timestampTo = null,
    int? limit = null, 
    bool? strictLimit = null, 
    RequestModelComputationQueryOrder? order = null,
    RequestModelComputationQueryStatus? status = null,
    RequestModelComputationQueryType? type = null,
    string? offset = null);

  /// <summary>
  /// Enqueue a job for cleaning up exports
  /// </summary>
  /// <returns>status of job enqueueing</returns>
  public Task<GeometryBackendResultDto> EnqueueCleanupExports(string modelId, string untilLastSeen);

  /// <summary>
  /// Enqueue a job for cleaning up outputs
  /// </summary>
  /// <returns>status of job enqueueing</returns>
  public Task<GeometryBackendResultDto> EnqueueCleanupOutputs(string modelId, string untilLastSeen);

  /// <summary>
  /// Enqueue a job for cleaning up textures
  /// </summary>
  /// <returns>status of job enqueueing</returns>
  public Task<GeometryBackendResultDto> EnqueueCleanupTextures(string modelId, string untilLastSeen);

  /// <summary>
  /// Get the status of a cleanup job
  /// </summary>
  /// <returns>status of cleanup job</returns>
  public Task<GeometryBackendResultDto> GetCleanupStatus(string modelId);
}
