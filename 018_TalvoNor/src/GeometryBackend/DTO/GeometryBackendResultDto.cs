using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.GeometryBackend.DTO.Response;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Describes the result of each API call.
/// </summary>
public class GeometryBackendResultDto
{
    /// <summary>
    /// API version.
    /// </summary>
    [JsonProperty("version")]
    public string? Version { get; set; }

    /// <summary>
    /// Message or error message. Contains the error message in case of an error.
    /// </summary>
    [JsonProperty("message")]
    public string? Message { get; set; }

    /// <summary>
    /// Session ticket. Provided on session creation via ticket authorization.
    /// </summary>
    [JsonProperty("ticket")]
    public string? Ticket { get; set; }

    /// <summary>
    /// Session ID. ID of the session created or used.
    /// </summary>
    [JsonProperty("sessionId")]
    public string? SessionId { get; set; }

    /// <summary>
    /// Action results for the methods called. Key is the method name.
    /// </summary>
    [JsonProperty("actions")]
    public List<GeometryBackendActionDto>? Actions { get; set; }

    /// <summary>
    /// List of all JSON templates.
    /// </summary>
    [JsonProperty("templates")]
    public List<GeometryBackendTemplateDto>? Templates { get; set; }

    /// <summary>
    /// Describes the model. Only if a model is loaded during session creation or via 'getmodeldata', 'loadmodelbackground, 'loadmodelbinary', or 'loadmodelsonly'.
    /// </summary>
    [JsonProperty("model")]
    public GeometryBackendModelDto? Model { get; set; }

    /// <summary>
    /// Describes the state of the model and session (if state is passed).
    /// As long as the state is 'LOADING' the session is not ready and not all API methods can be called.
    /// </summary>
    [JsonProperty("modelState")]
    public GeometryBackendModelStateDto? ModelState { get; set; }

    /// <summary>
    /// Describes a file that is stored with the session with 'storefile'.
    /// Only if a model file is stored.
    /// </summary>
    [JsonProperty("file")]
    public GeometryBackendFileDto? File { get; set; }

    /// <summary>
    /// List of the stored files in the session. Only available after 'list'.
    /// </summary>
    [JsonProperty("list")]
    public GeometryBackendListDto? List { get; set; }

    /// <summary>
    /// Provides glTF upload information with 'gltfnotify'.
    /// </summary>
    [JsonProperty("gltf")]
    public GeometryBackendGltfUploadDto? Gltf { get; set; }

    /// <summary>
    /// Debug information on the model and the session status. Only if 'debug' is true.
    /// Only available if a model is already loaded, otherwise the status INIT will be provided. The information provided is only available in the current machine, which might not be the machine that actually loaded the model.
    /// </summary>
    [JsonProperty("statistic")]
    public GeometryBackendStatisticDto? Statistic { get; set; }

    /// <summary>
    /// Plugin config of the session.
    /// Only available if 'plugins' is set in the request.
    /// </summary>
    [JsonProperty("plugins")]
    public GeometryBackendPluginsDto? Plugins { get; set; }

    /// <summary>
    /// Settings.
    /// Only if 'settings' is set in the result. The user API token never counts and can always 'setup'.
    /// </summary>
    [JsonProperty("setting")]
    public GeometryBackendSettingsDto? Setting { get; set; }

    /// <summary>
    /// Parameter descriptions of all model parameters.
    /// </summary>
    [JsonProperty("parameters")]
    public Dictionary<string, GeometryBackendParameterDto>? Parameters { get; set; }

    /// <summary>
    /// Output descriptions and collected geometry. Only available if output collection was set (auto-collection or manual). Key is the output ID.
    /// </summary>
    [JsonProperty("outputs")]
    public Dictionary<string, GeometryBackendOutputDto>? Outputs { get; set; }

    /// <summary>
    /// Exports. Key is the export label.
    /// </summary>
    [JsonProperty("exports")]
    public Dictionary<string, GeometryBackendExportDto>? Exports { get; set; }

    /// <summary>
    /// Information about the asset created. Only available if the part had an associated asset.
    /// </summary>
    [JsonProperty("asset")]
    public GeometryBackendAssetDto? Asset { get; set; }

    /// <summary>
    /// Analytics data.
    /// </summary>
    [JsonProperty("analytics")]
    public GeometryBackendAnalyticsDto? Analytics { get; set; }
    
    /// <summary>
    /// Session computations.
    /// </summary>
    [JsonProperty("computations")]
    public List<GeometryBackendModelComputationDto>? Computations { get; set; }

    /// <summary>
    /// Offset ID for pagination.
    /// </summary>
    [JsonProperty("pagination")]
    public GeometryBackendPaginationDto? Pagination { get; set; }
    
    /// <summary>
    /// Detailed system status. Only available if admin rights are granted.
    /// </summary>
    [JsonProperty("system")]
    public GeometryBackendSystemDto? System { get; set; }
    
    /// <summary>
    /// Cleanup information.
    /// </summary>
    [JsonProperty("cleanup")]
    public List<GeometryBackendModelCleanupDto>? Cleanup { get; set; }
    
    /// <summary>
    /// Viewer data.
    /// </summary>
    [JsonProperty("viewer")]
    public GeometryBackendViewerDto? Viewer { get; set; }
}
