namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for updating a notification.
/// </summary>
public class NotificationPatchDto
{
    /// <summary>
    /// Whether the notification has been read.
    /// </summary>
    [JsonProperty("read")]
    public bool? Read { get; set; }
}
