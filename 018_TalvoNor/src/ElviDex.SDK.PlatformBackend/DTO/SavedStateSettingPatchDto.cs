namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for updating saved state settings.
/// </summary>
public class SavedStateSettingPatchDto
{
    /// <summary>
    /// The version of ElviDex used by the saved state.
    /// </summary>
    [JsonProperty("version")]
    public string Version { get; set; }
    
    /// <summary>
    /// The settings used by the viewer when restoring the saved state.
    /// </summary>
    [JsonProperty("viewer_settings")]
    public object ViewerSettings { get; set; }
}
