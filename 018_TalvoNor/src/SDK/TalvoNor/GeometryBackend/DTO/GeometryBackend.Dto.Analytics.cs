using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Credit rate limited metric for sessions.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsRateLimitedSessionsDto
{
	/// <summary>
	/// Number of sessions in the time window.
	/// </summary>
	[JsonProperty("count")]
	public int Count { get; set; }

	/// <summary>
	/// Credits used for sessions in the time window.
	/// </summary>
	[JsonProperty("credits")]
	public int Credits { get; set; }

	/// <summary>
	/// Duration of sessions in the time window in milliseconds.
	/// </summary>
	[JsonProperty("duration")]
	public long Duration { get; set; }
}

/// <summary>
/// Credit rate limited metric for computations.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsRateLimitedComputationsDto
{
	/// <summary>
	/// Number of computations in the time window.
	/// </summary>
	[JsonProperty("count")]
	public int Count { get; set; }

	/// <summary>
	/// Credits used for computations in the time window.
	/// </summary>
	[JsonProperty("credits")]
	public int Credits { get; set; }

	/// <summary>
	/// Duration of computations in the time window in milliseconds.
	/// </summary>
	[JsonProperty("duration")]
	public long Duration { get; set; }

	/// <summary>
	/// Map of counts of computations per chunks.
	/// </summary>
	[JsonProperty("countPerChunks")]
	public Dictionary<string, int>? CountPerChunks { get; set; }
}

/// <summary>
/// Credit rate limited metric for a time window.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsRateLimitedDto
{
	/// <summary>
	/// Credit rate limited metric for the access times result of calling available output URLs.
	/// </summary>
	[JsonProperty("outputs")]
	public GeometryBackendAnalyticsCreditMetricsRateLimitedOutputsDto? Outputs { get; set; }

	/// <summary>
	/// Credit rate limited metric for the access times result of calling available export URLs.
	/// </summary>
	[JsonProperty("exports")]
	public GeometryBackendAnalyticsCreditMetricsRateLimitedExportsDto? Exports { get; set; }

	/// <summary>
	/// Credit rate limited metric for the combined credits of sessions, output access and export access.
	/// </summary>
	[JsonProperty("combined")]
	public GeometryBackendAnalyticsCreditMetricsRateLimitedCombinedDto? Combined { get; set; }

	/// <summary>
	/// Credit rate limited metric for sessions.
	/// </summary>
	[JsonProperty("sessions")]
	public GeometryBackendAnalyticsCreditMetricsRateLimitedSessionsDto? Sessions { get; set; }

	/// <summary>
	/// Credit rate limited metric for computations.
	/// </summary>
	[JsonProperty("computations")]
	public GeometryBackendAnalyticsCreditMetricsRateLimitedComputationsDto? Computations { get; set; }
}

/// <summary>
/// Credit metric for outputs.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsDefaultOutputsDto
{
	/// <summary>
	/// Credits used for the output access.
	/// </summary>
	[JsonProperty("credits")]
	public int Credits { get; set; }
}

/// <summary>
/// Credit rate export for outputs.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsDefaultExportsDto
{
	/// <summary>
	/// Credits used for the export access.
	/// </summary>
	[JsonProperty("credits")]
	public int Credits { get; set; }
}

/// <summary>
/// Credit rate export for combined output and export access.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsDefaultCombinedDto
{
	/// <summary>
	/// Credits used for the combined access.
	/// </summary>
	[JsonProperty("credits")]
	public int Credits { get; set; }
}

/// <summary>
/// Credit metric of sessions.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsDefaultSessionsDto
{
	/// <summary>
	/// Number of sessions.
	/// </summary>
	[JsonProperty("count")]
	public int Count { get; set; }

	/// <summary>
	/// Duration of sessions in milliseconds.
	/// </summary>
	[JsonProperty("duration")]
	public long Duration { get; set; }
}

/// <summary>
/// Credit metric for computations.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsDefaultComputationsDto
{
	/// <summary>
	/// Number of computations done in the time window.
	/// </summary>
	[JsonProperty("count")]
	public int Count { get; set; }

	/// <summary>
	/// Credits used by computations in the time window.
	/// </summary>
	[JsonProperty("credits")]
	public int Credits { get; set; }

	/// <summary>
	/// Duration of computations in the time window in milliseconds.
	/// </summary>
	[JsonProperty("duration")]
	public long Duration { get; set; }

	/// <summary>
	/// Map of counts of computations per chunks.
	/// </summary>
	[JsonProperty("countPerChunks")]
	public Dictionary<string, int>? CountPerChunks { get; set; }
}

/// <summary>
/// Credit metric for a time window.
/// </summary>
public class GeometryBackendAnalyticsCreditMetricsDefaultDto
{
	/// <summary>
	/// Credit metric of outputs.
	/// </summary>
	[JsonProperty("outputs")]
	public GeometryBackendAnalyticsCreditMetricsDefaultOutputsDto? Outputs { get; set; }

	/// <summary>
	/// Credit metric of exports.
	/// </summary>
	[JsonProperty("exports")]
	public GeometryBackendAnalyticsCreditMetricsDefaultExportsDto? Exports { get; set; }

	/// <summary>
	/// Credit metric of combined outputs and export requests.
	/// </summary>
	[JsonProperty("combined")]
	public GeometryBackendAnalyticsCreditMetricsDefaultCombinedDto? Combined { get; set; }

	/// <summary>
	/// Credit metric of sessions.
	/// </summary>
	[JsonProperty("sessions")]
	public GeometryBackendAnalyticsCreditMetricsDefaultSessionsDto? Sessions { get; set; }

	/// <summary>
	/// Credit metric of computations.
	/// </summary>
	[JsonProperty("computations")]
	public GeometryBackendAnalyticsCreditMetricsDefaultComputationsDto? Computations { get; set; }
}

public class GeometryBackendAnalyticsCreditMetricsArDto
{
	/// <summary>
	/// Credits used for AR Viewer sessions.
	/// </summary>
	[JsonProperty("credits")]
	public int Credits { get; set; }
}

public class GeometryBackendAnalyticsCreditMetricsBaseDto
{
	/// <summary>
	/// The timestamp for this statistic item.
	/// </summary>
	[JsonProperty("timestamp")]
	public string? Timestamp { get; set; }

	/// <summary>
	/// Indicating if the model had been compiled.
	/// </summary>
	[JsonProperty("isCompilationDone")]
	public bool IsCompilationDone { get; set; }

	/// <summary>
	/// Credit metrics for augmented reality.
	/// </summary>
	[JsonProperty("ar")]
	public GeometryBackendAnalyticsCreditMetricsArDto? Ar { get; set; }

	/// <summary>
	/// Credit metrics for the first session initialization.
	/// </summary>
	[JsonProperty("loading")]
	public GeometryBackendAnalyticsCreditMetricsDefaultDto? Loading { get; set; }

	/// <summary>
	/// Credit metrics for any billable reasons that are rate limited.
	/// </summary>
	[JsonProperty("limited")]
	public GeometryBackendAnalyticsCreditMetricsRateLimitedDto? Limited { get; set; }

	/// <summary>
	/// Credit metrics for all the remaining not rate limited billable reasons.
	/// </summary>
	[JsonProperty("default")]
	public GeometryBackendAnalyticsCreditMetricsDefaultDto? Default { get; set; }
}

public class GeometryBackendAnalyticsCreditMetricsDto : GeometryBackendAnalyticsCreditMetricsBaseDto
{
	/// <summary>
	/// The model ID.
	/// </summary>
	[JsonProperty("modelId")]
	public string ModelId { get; set; }

	/// <summary>
	/// The user ID.
	/// </summary>
	[JsonProperty("userId")]
	public string? UserId { get; set; }

	/// <summary>
	/// The organization ID.
	/// </summary>
	[JsonProperty("orgId")]
	public string? OrganizationId { get; set; }

	/// <summary>
	/// System flag.
	/// </summary>
	[JsonProperty("system")]
	public bool? System { get; set; }

	/// <summary>
	/// The type of the billing metrics entry.
	/// <br />
	/// This is calculated indirectly by checking the other properties.
	/// </summary>
	public CreditMetricTypeEnum Type
	{
		get
		{
			if (System.HasValue && System.Value)
				return CreditMetricTypeEnum.System;

			if (!string.IsNullOrEmpty(ModelId) && !string.IsNullOrEmpty(UserId))
				return CreditMetricTypeEnum.ModelUser;

			if (!string.IsNullOrEmpty(ModelId) && !string.IsNullOrEmpty(OrganizationId))
				return CreditMetricTypeEnum.ModelOrganization;

			if (!string.IsNullOrEmpty(UserId))
				return CreditMetricTypeEnum.User;
			
			if (!string.IsNullOrEmpty(OrganizationId))
				return CreditMetricTypeEnum.Organization;
			
			if (!string.IsNullOrEmpty(ModelId))
				return CreditMetricTypeEnum.Model;
			
			return CreditMetricTypeEnum.Unknown;
		}
	}
}
