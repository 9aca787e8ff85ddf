using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Result of a model cleanup process.
/// </summary>
public class GeometryBackendModelCleanupDto
{
	/// <summary>
	/// Process type.
	/// </summary>
	[JsonProperty("type")]
	public ModelCleanupProcessTypeEnum Type { get; set; }

	/// <summary>
	/// Timestamp enqueued.
	/// </summary>
	[JsonProperty("timestamp_enqueued")]
	public string? TimestampEnqueued { get; set; }

	/// <summary>
	/// Total number of documents.
	/// </summary>
	[JsonProperty("total")]
	public int? Total { get; set; }

	/// <summary>
	/// Number of deleted documents.
	/// </summary>
	[JsonProperty("deleted")]
	public int? Deleted { get; set; }
}
