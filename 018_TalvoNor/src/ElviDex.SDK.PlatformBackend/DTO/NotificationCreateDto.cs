namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for creating a notification.
/// </summary>
public class NotificationCreateDto
{
    /// <summary>
    /// Id of the receiving user.
    /// </summary>
    [JsonProperty("receiver_id")]
    public string ReceiverId { get; set; }

    /// <summary>
    /// Text of the notification.
    /// </summary>
    [JsonProperty("description")]
    public string Description { get; set; }

    /// <summary>
    /// Level of the notification.
    /// </summary>
    [JsonProperty("level")]
    public NotificationLevelEnum Level { get; set; }

    /// <summary>
    /// Class of the notification.
    /// </summary>
    [JsonProperty("class")]
    public NotificationClassEnum Class { get; set; }

    /// <summary>
    /// Time until which the notification is valid (unix time).
    /// </summary>
    [JsonProperty("valid_until")]
    public long? ValidUntil { get; set; }
}
