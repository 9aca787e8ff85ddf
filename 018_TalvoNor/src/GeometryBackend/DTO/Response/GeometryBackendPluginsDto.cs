using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO.Response;

/// <summary>
/// Defines plugin information.
/// </summary>
public class GeometryBackendPluginsDto
{
    /// <summary>
    /// List of libraries.
    /// </summary>
    [JsonProperty("libraries")]
    public IEnumerable<GeometryBackendPluginsLibraryDto> Libraries { get; set; } = default!;
}

/// <summary>
/// Defines a plugin library.
/// </summary>
public class GeometryBackendPluginsLibraryDto
{
    /// <summary>
    /// Library ID. Only available if the plugin is installed.
    /// </summary>
    [JsonProperty("id")]
    public string? Id { get; set; }

    /// <summary>
    /// Version. Only available if the plugin is installed.
    /// </summary>
    [JsonProperty("version")]
    public string? Version { get; set; }

    /// <summary>
    /// Name of the plugin if available. Only available if the plugin is installed.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }

    /// <summary>
    /// Library author. Only available if the plugin is installed.
    /// </summary>
    [JsonProperty("author")]
    public string? Author { get; set; }

    /// <summary>
    /// The fully qualified assembly name.
    /// </summary>
    [JsonProperty("assemblyFullName")]
    public string AssemblyFullName { get; set; } = default!;

    /// <summary>
    /// The assembly version.
    /// </summary>
    [JsonProperty("assemblyVersion")]
    public string AssemblyVersion { get; set; } = default!;
}
