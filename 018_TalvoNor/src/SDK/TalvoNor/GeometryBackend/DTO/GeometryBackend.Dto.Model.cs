using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Class holding the viewer configuration of a model.
/// </summary>
public class GeometryBackendViewerDto
{
	/// <summary>
	/// The viewer config of the model.
	/// </summary>
	[JsonProperty("config")]
	public JObject? Config { get; set; }
}

/// <summary>
/// Class holding additional urls to download and upload files from to attach to the model.
/// </summary>
public class GeometryBackendFileDto
{
	[JsonProperty("upload")]
	public string? Upload { get; set; }
	[JsonProperty("download")]
	public string? Download { get; set; }
}

/// <summary>
/// Class holding analytical data related to billing and subscriptions for a model.
/// </summary>
public class GeometryBackendAnalyticsDto
{
	/// <summary>
	/// Actual usage of resources related to the payment reasons.
	/// <br />
	/// Can be enabled on partner level.
	/// <br />
	/// Can be enabled per model during runtime.
	/// </summary>
	[JsonProperty("creditMetrics")]
	public List<GeometryBackendAnalyticsCreditMetricsDto>? CreditMetrics { get; set; }
}
