using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

public class GeometryBackendGltfUploadDto
{
	/// <summary>
	/// The URL where to download the GLTF model.
	/// </summary>
	[JsonProperty("href")]
	public string Href { get; set; }

	/// <summary>
	/// The new GLTF model scene id.
	/// </summary>
	[JsonProperty("sceneId")]
	public string SceneId { get; set; }
}
