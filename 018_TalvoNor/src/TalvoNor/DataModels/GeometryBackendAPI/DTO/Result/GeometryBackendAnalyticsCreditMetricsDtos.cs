using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

#region TestingForNow

/// <summary>
/// A class that describes the metrics of used credits in loading models.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsLoadingDto
{
    /// <summary>
    /// The credits loading a model.
    /// </summary>
    [JsonProperty("credits")]
    public int Credits { get; set; }

    /// <summary>
    /// The count of loading a model.
    /// </summary>
    [JsonProperty("count")]
    public int Count { get; set; }
}

/// <summary>
/// A class that describes the metrics of used credits in rate-limited output renderings.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsRateLimitedOutputsDto
{
    /// <summary>
    /// The number of rate-limited output renderings.
    /// </summary>
    [JsonProperty("count")]
    public int Count { get; set; }
}

/// <summary>
/// A class that describes the metrics of used credits in rate-limited model exports.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsRateLimitedExportsDto
{
    /// <summary>
    /// The used credits for rate-limited model exports.
    /// </summary>
    [JsonProperty("credits")]
    public int Credits { get; set; }
}

/// <summary>
/// A class that describes the metrics of used credits in combined rate-limited outputs and exports.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsRateLimitedCombinedDto
{
    /// <summary>
    /// The used credits for combined rate-limited outputs and exports. Since the number of rendered images and the file size of the exports are considered for the computation of used credits both values are combined into a single number here.
    /// </summary>
    [JsonProperty("credits")]
    public int Credits { get; set; }
}

#endregion
