using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

public class GeometryBackendStatisticDto
{
	/// <summary>
	/// Largest computation time since last statistic.
	/// </summary>
	[JsonProperty("comptime")]
	public long? CompTime { get; set; }

	/// <summary>
	/// Timestamp of last session.
	/// </summary>
	[JsonProperty("lastsession")]
	public string? LastSession { get; set; }

	/// <summary>
	/// Timestamp of last session regarding something was visible in viewer.
	/// </summary>
	[JsonProperty("lastview")]
	public string? LastView { get; set; }

	[JsonProperty("memUsage")]
	public int? MemUsage { get; set; }

	[JsonProperty("numcomp")]
	public int? NumComp { get; set; }

	/// <summary>
	/// Number of sessions since last statistic.
	/// </summary>
	[JsonProperty("numsessions")]
	public int? NumSessions { get; set; }

	/// <summary>
	/// Longest request time in since last statistic.
	/// </summary>
	[JsonProperty("requesttime")]
	public long? RequestTime { get; set; }

	[JsonProperty("size")]
	public int? Size { get; set; }
}
