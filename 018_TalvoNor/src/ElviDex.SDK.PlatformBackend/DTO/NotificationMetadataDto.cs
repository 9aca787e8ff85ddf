namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for notification metadata.
/// </summary>
public class NotificationMetadataDto
{
    /// <summary>
    /// The aliases of all latest model policies of this notification.
    /// </summary>
    [JsonProperty("policies")]
    public List<PolicyAliasModelEnum>? Policies { get; set; }
}
