namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for updating a saved state.
/// All properties are optional.
/// </summary>
public class SavedStatePatchDto
{
    /// <summary>
    /// Name of the saved state.
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }

    /// <summary>
    /// Description of the saved state.
    /// </summary>
    [JsonProperty("description")]
    public string Description { get; set; }
    
    /// <summary>
    /// Visibility type of the saved state.
    /// </summary>
    [JsonProperty("visibility")]
    public VisibilityEnum? Visibility { get; set; }
    
    /// <summary>
    /// Identifier of the image to update.
    /// Use {@link RestApi#patchSavedstateImage} in order to update the image redering.
    /// </summary>
    [JsonProperty("image_id")]
    public string ImageId { get; set; }

    /// <summary>
    /// Key value pairs of parameters and their values to update.
    /// Values must be the JSON encoded string representation.
    /// </summary>
    [JsonProperty("parameters")]
    public IDictionary<string, string> Parameters { get; set; }
    
    /// <summary>
    /// Settings to update.
    /// </summary>
    [JsonProperty("settings")]
    public SavedStateSettingPatchDto? Settings { get; set; }
    
    /// <summary>
    /// Whether the saved state will show the owner's brand and allow to clone it.
    /// </summary>
    [JsonProperty("show_iframe")]
    public bool? ShowIframe { get; set; }
}
