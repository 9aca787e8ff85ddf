namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for creating an image.
/// </summary>
public class ImageCreateDto
{
    /// <summary>
    /// URL of the image.
    /// </summary>
    [JsonProperty("url")]
    public string Url { get; set; }

    /// <summary>
    /// Alias of the image.
    /// </summary>
    [JsonProperty("alias")]
    public string Alias { get; set; }

    /// <summary>
    /// Alternate text of the image.
    /// </summary>
    [JsonProperty("alt")]
    public string AlternateText { get; set; }
}
