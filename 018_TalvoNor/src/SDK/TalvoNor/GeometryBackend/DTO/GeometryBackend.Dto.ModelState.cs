using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

public class GeometryBackendModelStateDto
{
	/// <summary>
	/// Create date.
	/// </summary>
	[JsonProperty("createdate")]
	public string CreateDate { get; set; }

	/// <summary>
	/// The model state id.
	/// </summary>
	[JsonProperty("id")]
	public string Id { get; set; }

	/// <summary>
	/// URL for getting a screenshot image for this model state.
	/// </summary>
	[JsonProperty("imageUrl")]
	public string ImageUrl { get; set; }

	/// <summary>
	/// The model id.
	/// </summary>
	[JsonProperty("modelId")]
	public string ModelId { get; set; }

	/// <summary>
	/// An arbitrary JSON object containing parameters and their values.
	/// </summary>
	[JsonProperty("parameters")]
	public Dictionary<string, string> Parameters { get; set; }
}
