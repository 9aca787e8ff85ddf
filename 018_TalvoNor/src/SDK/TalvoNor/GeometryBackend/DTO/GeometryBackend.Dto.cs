using System.Text;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

public class EmptyGeometryBackendRequestDto
{
}

public class GeometryBackendActionDto
{
	[JsonProperty("name")]
	public string Name { get; set; }

	[JsonProperty("title")]
	public string Title { get; set; }

	[JsonProperty("href")]
	public string Href { get; set; }

	[JsonProperty("method")]
	public string? Method { get; set; }

	[JsonProperty("template")]
	public string? Template { get; set; }
}

/// <summary>
/// The asset definition DTO. It contains a dictionary of file assets, and a list of sdtf assets.
/// The file assets (HMO format) are organized in a dictionary, where the key is the asset name and the value contains the asset id and the download URL.
/// The sdtf assets are organized as a list of asset definitions, each containing the asset id and the download URL.
/// </summary>
public class GeometryBackendAssetDto
{
	[JsonProperty("file")]
	public Dictionary<string, GeometryBackendAssetDefinitionDto>? File { get; set; }

	[JsonProperty("sdtf")]
	public List<GeometryBackendAssetDefinitionDto>? Sdtf { get; set; }
}

/// <summary>
/// The asset definition. It contains the asset ID and the download URL.
/// </summary>
public class GeometryBackendAssetDefinitionDto
{
	[JsonProperty("id")]
	public string Id { get; set; }

	[JsonProperty("href")]
	public string Href { get; set; }
}

/// <summary>
/// A DTO representing the response received in case of an error.
/// </summary>
public class GeometryBackendErrorResponseDto
{
	[JsonProperty("error")]
	public string Error { get; set; }

	[JsonProperty("desc")]
	public string Description { get; set; }

	[JsonProperty("message")]
	public string? Message { get; set; }

	public override string ToString()
	{
		var msg = new StringBuilder();
		msg.Append(Description).Append(" (").Append(Error).Append(')');
		if (Message != null)
			msg.Append(", ").Append(Message);
		return msg.ToString();
	}

}

/// <summary>
/// The DTO representing one export.
/// </summary>
public class GeometryBackendExportDefinitionDto
{
	/// <summary>
	/// The short internal ID of the export.
	/// </summary>
	[JsonProperty("id")]
	public string Id { get; set; }

	/// <summary>
	/// The globally unique ID of the export.
	/// </summary>
	[JsonProperty("uid")]
	public string Uid { get; set; }

	/// <summary>
	/// The export name as defined in the Grasshopper file.
	/// </summary>
	[JsonProperty("name")]
	public string Name { get; set; }

	/// <summary>
	/// The export type as defined in the Grasshopper file.
	/// </summary>
	[JsonProperty("type")]
	public ExportTypeEnum Type { get; set; }

	/// <summary>
	/// The iparam dependencies as defined in the Grasshopper file.
	/// </summary>
	[JsonProperty("dependency")]
	public List<string>? Dependency { get; set; }

	/// <summary>
	/// The export tooltip as defined in the Grasshopper file.
	/// </summary>
	[JsonProperty("tooltip")]
	public string? Tooltip { get; set; }

	/// <summary>
	/// The export order as defined in the Grasshopper file.
	/// </summary>
	[JsonProperty("order")]
	public int? Order { get; set; }

	/// <summary>
	/// The display name of the export.
	/// </summary>
	[JsonProperty("displayname")]
	public string? DisplayName { get; set; }

	/// <summary>
	/// Flag indicating whether the export is hidden and cannot be requested via API.
	/// </summary>
	[JsonProperty("hidden")]
	public bool Hidden { get; set; }

	/// <summary>
	/// The name of the export definition as it is displayed in the manager.
	/// </summary>
	[JsonProperty("typeName")]
	public string? TypeName { get; set; }

	/// <summary>
	/// The export definition id as it is displayed in the manager.
	/// </summary>
	[JsonProperty("typeId")]
	public string? TypeId { get; set; }
}

/// <summary>
/// Detailed export information for a specific export, received in response to fetching an export.
/// </summary>
public class GeometryBackendExportDto : GeometryBackendExportDefinitionDto
{
	/// <summary>
	/// The solver version used to generate the export files. This might differ across different exports of the same computation and can change over time.
	/// </summary>
	[JsonProperty("version")]
	public string? Version { get; set; }

	/// <summary>
	/// The time delay after which to retry when the export was not available.
	/// </summary>
	[JsonProperty("delay")]
	public int? Delay { get; set; }

	/// <summary>
	/// An array of content descriptions of asset files related to this export.
	/// </summary>
	[JsonProperty("content")]
	public List<GeometryBackendExportContentDto>? Content { get; set; }

	/// <summary>
	/// An optional message.
	/// </summary>
	[JsonProperty("msg")]
	public string? Msg { get; set; }

	/// <summary>
	/// The name of the core project.
	/// </summary>
	[JsonProperty("filename")]
	public string? Filename { get; set; }

	/// <summary>
	/// The results of the HOOPS Exchange export operations (on for each file resulting from this export).
	/// </summary>
	[JsonProperty("result")]
	public List<GeometryBackendExportResultDto>? Result { get; set; }

	/// <summary>
	/// The computation status until and including export generation.
	/// </summary>
	[JsonProperty("status_computation")]
	public ModelComputationStatusEnum? StatusComputation { get; set; }

	/// <summary>
	/// The computation status until and including export assets upload.
	/// </summary>
	[JsonProperty("status_collect")]
	public ModelComputationStatusEnum? StatusCollect { get; set; }
}

/// <summary>
/// Object describing an asset file.
/// </summary>
public class GeometryBackendExportContentDto
{
	/// <summary>
	/// The URL from which to download the asset file.
	/// </summary>
	[JsonProperty("href")]
	public string Href { get; set; }

	/// <summary>
	/// The file size in Bytes.
	/// </summary>
	[JsonProperty("size")]
	public int Size { get; set; }

	/// <summary>
	/// The file format as defined in the .gh file.
	/// </summary>
	[JsonProperty("format")]
	public string Format { get; set; }

	/// <summary>
	/// The content type, e.g. 'image/png'.
	/// </summary>
	[JsonProperty("contentType")]
	public string ContentType { get; set; }
}
