using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO.Response;

/// <summary>
/// Defines a task in the minion process.
/// </summary>
public class GeometryBackendSystemMinionTaskDto
{
    /// <summary>
    /// The average duration in seconds.
    /// </summary>
    [JsonProperty("avgDuration")]
    public double AvgDuration { get; set; }
    
    /// <summary>
    /// The maximum duration in seconds.
    /// </summary>
    [JsonProperty("maxDuration")]
    public double MaxDuration { get; set; }
    
    /// <summary>
    /// The average interval difference in seconds.
    /// </summary>
    [JsonProperty("avgIntervalDiff")]
    public double AvgIntervalDiff { get; set; }
    
    /// <summary>
    /// The maximum interval difference in seconds.
    /// </summary>
    [JsonProperty("maxIntervalDiff")]
    public double MaxIntervalDiff { get; set; }
    
    /// <summary>
    /// The average interval in seconds.
    /// </summary>
    [JsonProperty("interval")]
    public double Interval { get; set; }
    
    /// <summary>
    /// The latest task time.
    /// </summary>
    [JsonProperty("latest")]
    public string? Latest { get; set; }
    
    /// <summary>
    /// The number of tasks running at the same time.
    /// </summary>
    [JsonProperty("count")]
    public int Count { get; set; }
}

/// <summary>
/// Defines the minion process.
/// </summary>
public class GeometryBackendSystemMinionProcessDto
{
    /// <summary>
    /// List of tasks.
    /// </summary>
    [JsonProperty("tasks")]
    private Dictionary<string, GeometryBackendSystemMinionTaskDto> Tasks { get; set; } = default!;
}

/// <summary>
/// Defines the minions.
/// </summary>
public class GeometryBackendSystemMinionsDto
{
    /// <summary>
    /// List of tasks.
    /// </summary>
    [JsonProperty("tasks")]
    public IDictionary<string, GeometryBackendSystemMinionTaskDto> Tasks { get; set; } = default!;
}
