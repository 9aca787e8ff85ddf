namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for notification summary.
/// </summary>
public class NotificationSummaryDto
{
    /// <summary>
    /// Total notifications.
    /// </summary>
    [JsonProperty("total")]
    public int Total { get; internal set; }
    
    /// <summary>
    /// Number of unread notifications.
    /// </summary>
    [JsonProperty("unread")]
    public int Unread { get; internal set; }
}
