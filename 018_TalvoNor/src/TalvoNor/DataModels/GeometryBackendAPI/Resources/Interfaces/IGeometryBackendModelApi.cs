using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces;

#region Order and Query

/// <summary>
/// Represents the order of the computations.
/// </summary>
public enum RequestModelComputationQueryOrder
{
    [EnumMember(Value = "asc")]
    Ascending,

    [EnumMember(Value = "desc")]
    Descending
}

/// <summary>
/// Represents the status of the computations.
/// </summary>
public enum RequestModelComputationQueryStatus
{
    [EnumMember(Value = "scheduled")]
    Scheduled,

    [EnumMember(Value = "processing")]
    Processing,

    [EnumMember(Value = "finished")]
    Finished,

    [EnumMember(Value = "terminated")]
    Terminated
}

/// <summary>
/// Represents the type of the computations.
/// </summary>
public enum RequestModelComputationQueryType
{
    [EnumMember(Value = "initial_state")]
    InitialState,

    [EnumMember(Value = "session_init")]
    SessionInit,

    [EnumMember(Value = "parameters")]
    Parameters,

    [EnumMember(Value = "export")]
    Export
}

#endregion

/// <summary>
/// Resource interface representing models.
/// </summary>
public interface IGeometryBackendModelApi
{
    /// <summary>
    /// Returns a model entity. Model stores basic information about the related model: geometry id, geometry file, geometry timestamp, etc.
    /// </summary>
    /// <param name="modelId">id of a model to return. The resource must exist.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the model.</returns>
    Task<GeometryBackendResultDto> Get(string modelId);

    /// <summary>
    /// Creates a model instance. It has to be created before a session that refers to it. Most importantly it defines a config file in machine readable
    /// format, describing parameters and exports, users can interact with. Creation of the model triggers a GB task which provides config file. Its result
    /// can be either returned from the response under data key (code=202), or obtained in a polling manner with GET:/model/{model-id}.
    /// Create path is async because the creation process also performs configuration parsing, which takes time.Moment of model creation marks the beginning
    /// of the lifetimes of all underlying stateless models.
    /// </summary>
    /// <param name="body">The <see cref="RequestModelDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the model.</returns>
    Task<GeometryBackendResultDto> Create(RequestModelDto body);

    /// <summary>
    /// Updates the model entity and sets a new underlying gh file. Identical to POST:/model.
    /// </summary>
    /// <param name="modelId">id of a model to update. The resource must exist.</param>
    /// <param name="body">The <see cref="RequestModelDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Patch(string modelId, RequestModelDto body);

    /// <summary>
    /// Removes a model entity.
    /// This requires first deleting all the sessions attached to the resource. Only thereafter the deletion can take place.
    /// Otherwise the response with sessions_attached code is returned.
    /// </summary>
    /// <param name="modelId">id of a model to delete. The resource must exist.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Delete(string modelId);

    /// <summary>
    /// Returns the ElviDex complaint config file. This path caches the config file, each time a call is made
    /// its timestamp gets refreshed. Other paths don’t refresh that timestamp.Once the model entity is deleted, this path is not accessible.
    /// </summary>
    /// <param name="modelId">id of a model. The resource must exist.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> GetConfig(string modelId);

    /// <summary>
    /// Create an initial canonical configuration file.
    /// It must describe the outputs and inputs in a parametric JSON model.
    /// </summary>
    /// <typeparam name="T">The <see cref="RequestMetaConfigDto"/> class or a child.</typeparam>
    /// <param name="modelId">id of a model to return. The resource must exist.</param>
    /// <param name="data">The <typeparamref name="T"/> object.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> CreateConfig<T>(string modelId, T data) where T : class;

    /// <summary>
    /// Update a canonical configuration file.
    /// </summary>
    /// <typeparam name="T">The <see cref="RequestMetaConfigDto"/> class or a child.</typeparam>
    /// <param name="modelId">id of a model to return. The resource must exist.</param>
    /// <param name="data">The <typeparamref name="T"/> object.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> UpdateConfig<T>(string modelId, T data) where T : class;

    /// <summary>
    /// Download the gh script file related to the model.
    /// </summary>
    /// <param name="modelId">id of a model. The resource must exist.</param>
    /// <returns>The model file as a <see cref="Stream"/>.</returns>
    Task<Stream> GetFile(string modelId);

    /// <summary>
    /// Set default parameters.
    /// </summary>
    /// <param name="modelId">id of a model. The resource must exist.</param>
    /// <param name="body">The <see cref="RequestCustomizationDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> SetDefaultParams(string modelId, RequestCustomizationDto body);

    /// <summary>
    /// Update parameter definitions.
    /// </summary>
    /// <param name="modelId">id of a model. The resource must exist.</param>
    /// <param name="body">The <see cref="RequestParameterDefinitionDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> UpdateParameterDefinitions(string modelId, RequestParameterDefinitionDto body);

    /// <summary>
    /// Query computations.
    /// </summary>
    /// <param name="modelId">id of a model. The resource must exist.</param>
    /// <param name="timestampFrom">Lower timestamp bound, i.e. timestamp_from=2023-11-15 00:00:00.000000+00:00. Default: "2000-01-01T00:00:00Z"</param>
    /// <param name="timestampTo">Upper timestamp bound, i.e. timestamp_to=2023-11-15 00:00:00.000000+00:00. Default: current timestamp</param>
    /// <param name="limit">Limit number of returned results.Used in combination with “offset” for pagination.</param>
    /// <param name="strictLimit">Return no more than "limit" results if set to "true". The server may return fewer results. Default: "false"</param>
    /// <param name="order">Sort by timestamp "asc" or "desc", by default is descending "desc"</param>
    /// <param name="status">Status filter, by default all computations regardless of their status are returned</param>
    /// <param name="type">Type filter, by default all computations regardless of their type are returned</param>
    /// <param name="offset">Fetch next results using returned "offset" or from a specified timestamp, i.e.offset = 2023 - 11 - 15 T00: 00:00.0000 + 00:00. only. Used to access next page.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> QueryComputations(
        string modelId,
        string? timestampFrom,
        string? timestampTo,
        int? limit,
        bool? strictLimit,
        RequestModelComputationQueryOrder? order,
        RequestModelComputationQueryStatus? status,
        RequestModelComputationQueryType? type,
        string? offset);

    /// <summary>
    /// Prune and delete older export files that haven’t been seen for output IDs that are mentioned in the current config file.
    /// </summary>
    /// <param name="modelId"></param>
    /// <param name="untilLastSeen"></param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> EnqueueCleanupExports(string modelId, string untilLastSeen);

    /// <summary>
    /// Prune and delete older output files that haven’t been seen for output IDs that are mentioned in the current config file.
    /// </summary>
    /// <param name="modelId"></param>
    /// <param name="untilLastSeen"></param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> EnqueueCleanupOutputs(string modelId, string untilLastSeen);

    /// <summary>
    /// Prune and delete unused texture files.
    /// </summary>
    /// <param name="modelId"></param>
    /// <param name="untilLastSeen"></param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> EnqueueCleanupTextures(string modelId, string untilLastSeen);

    /// <summary>
    /// Get the running, scheduled and recently finished cleanup processes for this model.
    /// </summary>
    /// <param name="modelId"></param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> GetCleanupStatus(string modelId);
}
