using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

public class GeometryBackendModelComputationDto
{
	/// <summary>
	/// The unique ID of the computation result.
	/// This is set by the Geometry Backend.
	/// </summary>
	[JsonProperty("id")]
	public string? Id { get; set; }

	[JsonProperty("timestamp")]
	public long Timestamp { get; set; }

	/// <summary>
	/// The current computation ID.
	/// </summary>
	[JsonProperty("compute_request_id")]
	public string? ComputeRequestId { get; set; }

	/// <summary>
	/// The export ticket parameters.
	/// </summary>
	[JsonProperty("exports")]
	public Dictionary<string, string>? Exports { get; set; }

	/// <summary>
	/// The output ticket parameters.
	/// </summary>
	[JsonProperty("outputs")]
	public Dictionary<string, string>? Outputs { get; set; }

	/// <summary>
	/// The ticket parameters.
	/// </summary>
	[JsonProperty("params")]
	public Dictionary<string, string>? Params { get; set; }

	/// <summary>
	/// The computation statistics.
	/// </summary>
	[JsonProperty("stats")]
	public GeometryBackendModelComputationStatsDto? Stats { get; set; }

	/// <summary>
	/// The computation status.
	/// </summary>
	[JsonProperty("status")]
	public ModelComputationStatusEnum Status { get; set; }

	/// <summary>
	/// The computation end timestamp.
	/// </summary>
	[JsonProperty("timestamp_fin")]
	public string? TimestampFin { get; set; }

	/// <summary>
	/// The computation start timestamp.
	/// </summary>
	[JsonProperty("timestamp_req")]
	public string? TimestampReq { get; set; }

	/// <summary>
	/// The computation start timestamp with ISO.
	/// </summary>
	[JsonProperty("timestamp_req_iso")]
	public string? TimestampReqIso { get; set; }

	/// <summary>
	/// The computation response timestamp.
	/// </summary>
	[JsonProperty("timestamp_resp")]
	public string? TimestampResp { get; set; }

	/// <summary>
	/// The optional message of the last computation job.
	/// </summary>
	[JsonProperty("msg")]
	public string? Message { get; set; }

	/// <summary>
	/// This computation specific limits.
	/// </summary>
	/// <remarks>
	/// Storf only.
	/// </remarks>
	[JsonProperty("limits")]
	public GeometryBackendModelComputationLimitsDto? Limits { get; set; }
}

public class GeometryBackendModelComputationLimitsDto
{
	[JsonProperty("max_comp_time")]
	public int MaxCompTime { get; set; }
	[JsonProperty("max_output_size")]
	public int MaxOutputSize { get; set; }
	[JsonProperty("max_export_size")]
	public int MaxExportSize { get; set; }
}

public class GeometryBackendModelComputationStatsDto
{
	/// <summary>
	/// Final size of the assets.
	/// </summary>
	[JsonProperty("size_assets")]
	public long SizeAssets { get; set; }

	/// <summary>
	/// Final size of the assets at the computation storage.
	/// </summary>
	[JsonProperty("size_assets_storage")]
	public long SizeAssetsStorage { get; set; }

	/// <summary>
	/// The computation time in milliseconds.
	/// </summary>
	[JsonProperty("time_completion")]
	public long TimeCompletion { get; set; }

	/// <summary>
	/// The model download time in milliseconds.
	/// </summary>
	[JsonProperty("time_model_download")]
	public long TimeModelDownload { get; set; }

	/// <summary>
	/// The model open time in milliseconds.
	/// </summary>
	[JsonProperty("time_model_open")]
	public long TimeModelOpen { get; set; }

	/// <summary>
	/// The time in milliseconds any process is waiting for any other processing step, such as compute queue or queue to acquire a model context.
	/// </summary>
	[JsonProperty("time_processing")]
	public long TimeProcessing { get; set; }

	/// <summary>
	/// The time in milliseconds to check the storage for existing computation files.
	/// </summary>
	[JsonProperty("time_check_stored")]
	public long TimeCheckStored { get; set; }

	/// <summary>
	/// The time in milliseconds to on-load files from the computation storage.
	/// </summary>
	[JsonProperty("time_check_loaded")]
	public long TimeCheckLoaded { get; set; }

	/// <summary>
	/// The time in milliseconds to store files in the computation storage.
	/// </summary>
	[JsonProperty("time_storage")]
	public long TimeStorage { get; set; }

	/// <summary>
	/// The solver computation time in milliseconds.
	/// </summary>
	[JsonProperty("time_solver")]
	public long TimeSolver { get; set; }

	/// <summary>
	/// The solver computation output collect time in milliseconds.
	/// </summary>
	[JsonProperty("time_solver_collect")]
	public long TimeSolverCollect { get; set; }

	/// <summary>
	/// The solver computation time in milliseconds.
	/// This can happen through an external process.
	/// </summary>
	[JsonProperty("time_solver_ext")]
	public long TimeSolverExt { get; set; }

	/// <summary>
	/// The time in milliseconds the computation job is waiting to start.
	/// The computation job will only start if the computation engine is able to execute if every other computation job is done.
	/// </summary>
	[JsonProperty("time_wait")]
	public long TimeWait { get; set; }

	/// <summary>
	/// The time in milliseconds that cache control needed to implement output and file caching.
	/// </summary>
	[JsonProperty("time_cache_outputs")]
	public long TimeCacheOutputs { get; set; }

	/// <summary>
	/// The model information.
	/// This might not be available if we only calculated an output and the model was restored from a state (compiled model caching).
	/// </summary>
	[JsonProperty("model")]
	public GeometryBackendModelComputationModelDto? Model { get; set; }
	
	/// <summary>
	/// The CPU time in milliseconds to check the storage for existing computation files.
	/// </summary>
	[JsonProperty("cpu_time_check_stored")]
	public long CpuTimeCheckStored { get; set; }

	/// <summary>
	/// The CPU time in milliseconds to on-load files from the computation storage.
	/// </summary>
	[JsonProperty("cpu_time_check_loaded")]
	public long CpuTimeCheckLoaded { get; set; }

	/// <summary>
	/// The CPU time in milliseconds to store files in the computation storage.
	/// </summary>
	[JsonProperty("cpu_time_storage")]
	public long CpuTimeStorage { get; set; }

	/// <summary>
	/// The CPU time in milliseconds doing a model download.
	/// </summary>
	[JsonProperty("cpu_time_model_download")]
	public long CpuTimeModelDownload { get; set; }

	/// <summary>
	/// The CPU time in milliseconds opening the model. This e.g. parses the HMO JSON and JWT.
	/// </summary>
	[JsonProperty("cpu_time_model_open")]
	public long CpuTimeModelOpen { get; set; }

	/// <summary>
	/// The solver execution CPU time in milliseconds.
	/// </summary>
	[JsonProperty("cpu_time_solver")]
	public long CpuTimeModelSolver { get; set; }

	/// <summary>
	/// The solver execution CPU time in milliseconds.
	/// </summary>
	[JsonProperty("cpu_time_solver_collect")]
	public long CpuTimeModelSolverCollect { get; set; }

	/// <summary>
	/// The solver execution CPU time in milliseconds.
	/// This can happen through an external process.
	/// </summary>
	[JsonProperty("cpu_time_solver_ext")]
	public long CpuTimeModelSolverExt { get; set; }

	/// <summary>
	/// The CPU time in milliseconds that cache control needed to implement output and file caching.
	/// </summary>
	[JsonProperty("cpu_time_cache_outputs")]
	public long CpuTimeCacheOutputs { get; set; }

	/// <summary>
	/// The time in milliseconds the computation engine is doing non-computation, like open hsm model and so on.
	/// </summary>
	[JsonProperty("time_model_prepare")]
	public long TimeModelPrepare { get; set; }

	/// <summary>
	/// The CPU time in milliseconds the computation engine is doing non-computation, like open hsm model and so on.
	/// </summary>
	[JsonProperty("cpu_time_model_prepare")]
	public long CpuTimeModelPrepare { get; set; }
}

public class GeometryBackendModelComputationModelDto
{
	/// <summary>
	/// Object containing arrays of information related to the computation run.
	/// </summary>
	[JsonProperty("components")]
	public GeometryBackendModelComputationModelComponentsDto? Components { get; set; }
}

public class GeometryBackendModelComputationModelComponentsDto
{
	/// <summary>
	/// List of computed components.
	/// </summary>
	[JsonProperty("computed")]
	public List<GeometryBackendModelComputationComponentComputedDto>? Computed { get; set; }

	/// <summary>
	/// List of computing components.
	/// (This is non-empty if the computation incurred an error)
	/// </summary>
	[JsonProperty("computing")]
	public List<GeometryBackendModelComputationComponentComputingDto>? Computing { get; set; }
	
	/// <summary>
	/// List of warnings that accrued during the computation.
	/// This is empty if no warnings occurred.
	/// </summary>
	[JsonProperty("warnings")]
	public List<GeometryBackendModelComputationComponentWarningDto>? Warnings { get; set; }
	
	/// <summary>
	/// List of errors that accrued during the computation.
	/// This is empty if no errors occurred.
	/// </summary>
	[JsonProperty("errors")]
	public List<GeometryBackendModelComputationComponentErrorDto>? Errors { get; set; }
}

public class GeometryBackendModelComputationComponentComputingDto
{
	/// <summary>
	/// Identifier of the component instance.
	/// </summary>
	[JsonProperty("instance")]
	public string? Instance { get; set; }

	/// <summary>
	/// HMO file GUID of the component.
	/// This might be empty when viewer internal components are calculated (e.g. gltf generation)
	/// </summary>
	[JsonProperty("component")]
	public string? Component { get; set; }

	/// <summary>
	/// Name of the component.
	/// This might be empty when viewer internal components are calculated (e.g. gltf generation)
	/// </summary>
	[JsonProperty("name")]
	public string? Name { get; set; }

	/// <summary>
	/// Nickname of the component.
	/// This might be empty when viewer internal components are calculated (e.g. gltf generation)
	/// </summary>
	[JsonProperty("nick_name")]
	public string? NickName { get; set; }
} 

public class GeometryBackendModelComputationComponentComputedDto : GeometryBackendModelComputationComponentComputingDto
{
	/// <summary>
	/// Total time for the component calculation (within computation engine) in milliseconds.
	/// </summary>
	[JsonProperty("time")]
	public double Time { get; set; }
}

public class GeometryBackendModelComputationComponentWarningDto
{
	/// <summary>
	/// Identifier of the component instance.
	/// </summary>
	[JsonProperty("instance")]
	public string? Instance { get; set; }

	/// <summary>
	/// HMO file GUID of the component.
	/// This might be empty when viewer internal components are calculated (e.g. gltf generation)
	/// (In hms_langserver versions lower than 5 this might be missing.)
	/// </summary>
	[JsonProperty("component")]
	public string? Component { get; set; }

	/// <summary>
	/// Name of the component.
	/// This might be empty when viewer internal components are calculated (e.g. gltf generation)
	/// </summary>
	[JsonProperty("name")]
	public string? Name { get; set; }

	/// <summary>
	/// Nickname of the component.
	/// This might be empty when viewer internal components are calculated (e.g. gltf generation)
	/// </summary>
	[JsonProperty("nick_name")]
	public string? NickName { get; set; }

	/// <summary>
	/// List of warning messages that occurred during this component’s computation.
	/// </summary>
	[JsonProperty("warnings")]
	public List<string>? Warnings { get; set; }
}

public class GeometryBackendModelComputationComponentErrorDto
{
	/// <summary>
	/// Identifier of the component instance.
	/// </summary>
	[JsonProperty("instance")]
	public string? Instance { get; set; }

	/// <summary>
	/// HMO file GUID of the component.
	/// This might be empty when viewer internal components are calculated (e.g. gltf generation)
	/// (In hms_langserver versions lower than 5 this might be missing.)
	/// </summary>
	[JsonProperty("component")]
	public string? Component { get; set; }

	/// <summary>
	/// Name of the component.
	/// This might be empty when viewer internal components are calculated (e.g. gltf generation)
	/// </summary>
	[JsonProperty("name")]
	public string? Name { get; set; }

	/// <summary>
	/// Nickname of the component.
	/// This might be empty when viewer internal components are calculated (e.g. gltf generation)
	/// </summary>
	[JsonProperty("nick_name")]
	public string? NickName { get; set; }
	
	/// <summary>
	/// List of warning messages that occurred during this component’s computation.
	/// </summary>
	[JsonProperty("warnings")]
	public List<string>? Warnings { get; set; }
	
	/// <summary>
	/// List of error messages that occurred during this component’s computation.
	/// </summary>
	[JsonProperty("errors")]
	public List<string>? Errors { get; set; }
}
