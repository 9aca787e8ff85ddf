using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Contains the list of the stored files in the session.
/// </summary>
public class GeometryBackendListDto
{
    /// <summary>
    /// List of stored files.
    /// </summary>
    [JsonProperty("file")]
    public List<GeometryBackendListFileDto>? File { get; set; }

    /// <summary>
    /// List of stored proprietary ElviDex files.
    /// </summary>
    [JsonProperty("sdtf")]
    public List<GeometryBackendListSdtfDto>? SdTF { get; set; }
}
