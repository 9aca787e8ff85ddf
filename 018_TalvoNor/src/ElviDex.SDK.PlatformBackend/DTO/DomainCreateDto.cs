namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for creating an access domain.
/// </summary>
public class DomainCreateDto
{
    /// <summary>
    /// Name of the access domain.
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }
}
