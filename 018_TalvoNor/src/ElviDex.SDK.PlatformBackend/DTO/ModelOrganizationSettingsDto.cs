namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for model organization settings.
/// </summary>
public class ModelOrganizationSettingsDto
{
    /// <summary>
    /// States whether the model is subject to credit consumption and fair use restrictions.
    /// Overwrites project credit consumption settings.
    /// </summary>
    /// <returns>
    /// A boolean value indicating whether the model has confirmed paid license usage.
    /// </returns>
    [JsonProperty("confirmed")]
    public bool Confirmed { get; set; }
}
