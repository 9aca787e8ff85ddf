using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Provides the geometry output definition.
/// </summary>
public class GeometryBackendOutputDefinitionDto
{
    /// <summary>
    /// ID of the output.
    /// </summary>
    [JsonProperty("id")]
    public string? Id { get; set; }

    /// <summary>
    /// UID of the output.
    /// </summary>
    [JsonProperty("uid")]
    public string? Uid { get; set; }

    /// <summary>
    /// Name of the output.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }

    /// <summary>
    /// Material ID.
    /// </summary>
    [JsonProperty("material")]
    public string? Material { get; set; }

    /// <summary>
    /// List of chunks.
    /// </summary>
    [JsonProperty("chunks")]
    public List<GeometryBackendOutputChunkDto>? Chunks { get; set; }

    /// <summary>
    /// List of dependencies.
    /// </summary>
    [JsonProperty("dependency")]
    public List<string>? Dependency { get; set; }

    /// <summary>
    /// Hover tooltip text.
    /// </summary>
    [JsonProperty("tooltip")]
    public string? Tooltip { get; set; }

    /// <summary>
    /// Sorting order.
    /// </summary>
    [JsonProperty("order")]
    public int? Order { get; set; }

    /// <summary>
    /// Display name of the output.
    /// </summary>
    [JsonProperty("displayname")]
    public string? DisplayName { get; set; }

    /// <summary>
    /// Visibility.
    /// </summary>
    [JsonProperty("hidden")]
    public bool Hidden { get; set; }

    /// <summary>
    /// Readable data type of the output.
    /// </summary>
    [JsonProperty("typeName")]
    public string? TypeName { get; set; }

    /// <summary>
    /// Data type ID of the output.
    /// </summary>
    [JsonProperty("typeId")]
    public string? TypeId { get; set; }
}

/// <summary>
/// Provides the geometry output and the content.
/// </summary>
public class GeometryBackendOutputDto : GeometryBackendOutputDefinitionDto
{
    /// <summary>
    /// Version of the output. Iterates up on every compute call.
    /// </summary>
    [JsonProperty("version")]
    public string? Version { get; set; }

    /// <summary>
    /// Parameter computation delay in ms. Decreases every compute call until 0.
    /// </summary>
    [JsonProperty("delay")]
    public int? Delay { get; set; }

    /// <summary>
    /// List of contents.
    /// </summary>
    [JsonProperty("content")]
    public List<GeometryBackendOutputContentDto>? Content { get; set; }

    /// <summary>
    /// Corner of the axis aligned bounding box of all contents with the minimum X, Y, and Z values.
    /// </summary>
    [JsonProperty("bbmin")]
    public List<double>? BoundingBoxMin { get; set; }

    /// <summary>
    /// Corner of the axis aligned bounding box of all contents with the maximum X, Y, and Z values.
    /// </summary>
    [JsonProperty("bbmax")]
    public List<double>? BoundingBoxMax { get; set; }

    /// <summary>
    /// Message.
    /// </summary>
    [JsonProperty("msg")]
    public string? Msg { get; set; }

    /// <summary>
    /// Computation status.
    /// </summary>
    [JsonProperty("status_computation")]
    public ModelComputationStatusEnum? StatusComputation { get; set; }

    /// <summary>
    /// Collection status.
    /// </summary>
    [JsonProperty("status_collect")]
    public ModelComputationStatusEnum? StatusCollect { get; set; }
}
