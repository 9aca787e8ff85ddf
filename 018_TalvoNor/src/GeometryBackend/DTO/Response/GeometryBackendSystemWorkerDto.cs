using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO.Response;

/// <summary>
/// Defines an allowed plugin.
/// </summary>
public class GeometryBackendSystemWorkerPluginAllowedDto
{
    /// <summary>
    /// The plugin ID.
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; } = default!;
    
    /// <summary>
    /// The plugin name.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }
    
    /// <summary>
    /// The minimum version.
    /// </summary>
    [JsonProperty("minVersion")]
    public string? MinVersion { get; set; }
    
    /// <summary>
    /// The maximum version.
    /// </summary>
    [JsonProperty("maxVersion")]
    public string? MaxVersion { get; set; }
    
    /// <summary>
    /// The author name.
    /// </summary>
    [JsonProperty("authorName")]
    public string? AuthorName { get; set; }
    
    /// <summary>
    /// The description.
    /// </summary>
    [JsonProperty("description")]
    public string? Description { get; set; }
    
    /// <summary>
    /// The URL.
    /// </summary>
    [JsonProperty("href")]
    public string? Href { get; set; }
    
    /// <summary>
    /// Whether fallback to assembly version is allowed.
    /// </summary>
    [JsonProperty("allowFallbackToAssemblyVersion")]
    public bool AllowFallbackToAssemblyVersion { get; set; }
    
    /// <summary>
    /// Whether only major and minor version must fit.
    /// </summary>
    [JsonProperty("checkMajorMinorVersionOnly")]
    public bool CheckMajorMinorVersionOnly { get; set; }
    
    /// <summary>
    /// Whether it's only checked if the plugin is installed.
    /// </summary>
    [JsonProperty("checkIfInstalled")]
    public bool CheckIfInstalled { get; set; }
    
    /// <summary>
    /// List of previous IDs.
    /// </summary>
    [JsonProperty("previousIds")]
    public List<string>? PreviousIds { get; set; }
    
    /// <summary>
    /// List of dissallowed components.
    /// </summary>
    [JsonProperty("disallowedComponents")]
    public IEnumerable<GeometryBackendSystemWorkerPluginDisallowedDto>? DisallowedComponents { get; set; }
}

/// <summary>
/// Defines a disallowed plugin.
/// </summary>
public class GeometryBackendSystemWorkerPluginDisallowedDto
{
    /// <summary>
    /// The plugin ID.
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; } = default!;
    
    /// <summary>
    /// The plugin name.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }
}
