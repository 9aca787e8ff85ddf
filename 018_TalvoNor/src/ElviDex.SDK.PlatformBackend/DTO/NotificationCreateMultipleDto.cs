namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for creating notifications for several receivers.
/// </summary>
public class NotificationCreateMultipleDto
{
    /// <summary>
    /// Ids of the receiving users.
    /// </summary>
    [JsonProperty("receiver_ids")]
    public List<string> ReceiverIds { get; set; }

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
