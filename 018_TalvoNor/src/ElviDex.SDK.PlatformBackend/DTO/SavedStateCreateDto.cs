namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for creating a saved state.
/// </summary>
public class SavedStateCreateDto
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
    /// Identifier of the model.
    /// If not specified, the API will search for the model with the sessionId.
    /// </summary>
    [JsonProperty("model_id")]
    public string ModelId { get; set; }
    
    /// <summary>
    /// Visibility type of the saved state.
    /// </summary>
    [JsonProperty("visibility")]
    public VisibilityEnum Visibility { get; set; }
    
    /// <summary>
    /// Identifier of the image returned by <see cref="RestApi#createSavedstateImage"/>.
    /// Required if <code>showIframe</code> is true.
    /// </summary>
    [JsonProperty("image_id")]
    public string ImageId { get; set; }

    /// <summary>
    /// Key value pairs of parameters and their values to update.
    /// Values must be the JSON encoded string representation.
    /// If a parameter value is not explicitly set in the saved state, the current value of this parameter within the model will be used.
    /// </summary>
    [JsonProperty("parameters")]
    public IDictionary<string, string> Parameters { get; set; }
    
    /// <summary>
    /// Settings to update.
    /// </summary>
    [JsonProperty("settings")]
    public SavedStateSettingCreateDto? Settings { get; set; }
    
    /// <summary>
    /// Whether the saved state will show the owner's brand and allow to clone it.
    /// </summary>
    [JsonProperty("show_iframe")]
    public bool? ShowIframe { get; set; }
}
