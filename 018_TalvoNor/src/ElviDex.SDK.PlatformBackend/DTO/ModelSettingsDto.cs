namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for model settings.
/// </summary>
public class ModelSettingsDto
{
    /// <summary>
    /// Indicates if only committed parameter updates will get applied.
    /// </summary>
    [JsonProperty("parameters_commit")]
    public bool ParametersCommit { get; set; }

    /// <summary>
    /// Indicates if parameters are disabled.
    /// </summary>
    [JsonProperty("parameters_disable")]
    public bool ParametersDisable { get; set; }
    
    /// <summary>
    /// Indicates if data outputs should be hidden in the viewer.
    /// </summary>
    [JsonProperty("hide_data_outputs")]
    public bool HideDataOutputs { get; set; }
    
    /// <summary>
    /// Indicates if data outputs should be hidden in the viewer when embedded using an iframe.
    /// </summary>
    [JsonProperty("hide_data_outputs_iframe")]
    public bool HideDataOutputsIframe { get; set; }
    
    /// <summary>
    /// Indicates if desktop clients should be hidden in the viewer.
    /// </summary>
    [JsonProperty("hide_desktop_clients")]
    public bool HideDesktopClients { get; set; }
    
    /// <summary>
    /// Indicates if exports should be hidden in the viewer.
    /// </summary>
    [JsonProperty("hide_exports")]
    public bool HideExports { get; set; }
    
    /// <summary>
    /// Indicates if exports should be hidden in the viewer when embedded using an iframe.
    /// </summary>
    [JsonProperty("hide_exports_iframe")]
    public bool HideExportsIframe { get; set; }
    
    /// <summary>
    /// Indicates if saved states should be hidden in the viewer.
    /// </summary>
    [JsonProperty("hide_saved_states")]
    public bool HideSavedStates { get; set; }
    
    /// <summary>
    /// Indicates if saved states should be hidden in the viewer when embedded using an iframe.
    /// </summary>
    [JsonProperty("hide_saved_states_iframe")]
    public bool HideSavedStatesIframe { get; set; }
    
    /// <summary>
    /// Indicates if attribute visualization should be hidden in the viewer.
    /// </summary>
    [JsonProperty("hide_attribute_visualization")]
    public bool HideAttributeVisualization { get; set; }
    
    /// <summary>
    /// Indicates if attribute visualization should be hidden in the viewer when embedded using an iframe.
    /// </summary>
    [JsonProperty("hide_attribute_visualization_iframe")]
    public bool HideAttributeVisualizationIframe { get; set; }
    
    /// <summary>
    /// Indicates if JSON menu should be hidden in the viewer.
    /// </summary>
    [JsonProperty("hide_json_menu")]
    public bool HideJsonMenu { get; set; }
    
    /// <summary>
    /// Indicates if JSON menu should be hidden in the viewer when embedded using an iframe.
    /// </summary>
    [JsonProperty("hide_json_menu_iframe")]
    public bool HideJsonMenuIframe { get; set; }
}
