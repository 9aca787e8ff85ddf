namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for a notification object.
/// </summary>
public class NotificationDto
{
    /// <summary>
    /// The identifier of the notification.
    /// </summary>
    [JsonProperty("id")]
    public string? Id { get; set; }

    /// <summary>
    /// The description of the notification.
    /// </summary>
    [JsonProperty("description")]
    public string? Description { get; set; }

    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) on which the notification has been created.
    /// </summary>
    [JsonProperty("created_at")]
    public long? CreatedAt { get; set; }
    
    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) on which the notification has been last updated.
    /// </summary>
    [JsonProperty("updated_at")]
    public long? UpdatedAt { get; set; }
    
    /// <summary>
    /// The user receiving this notification.
    /// </summary>
    [JsonProperty("receiver")]
    public UserMinimalDto? Receiver { get; set; }
    
    /// <summary>
    /// The model in question by this notification.
    /// </summary>
    [JsonProperty("model")]
    public ModelBaseDto? Model { get; set; }
    
    /// <summary>
    /// The user in question by this notification.
    /// </summary>
    [JsonProperty("user")]
    public UserMinimalDto? User { get; set; }
    
    /// <summary>
    /// The saved state in question by this notification.
    /// </summary>
    [JsonProperty("saved_state")]
    public SavedStateMinimalDto? SavedState { get; set; }
    
    /// <summary>
    /// The organization in question by this notification.
    /// </summary>
    [JsonProperty("organization")]
    public OrganizationPublicDto? Organization { get; set; }
    
    /// <summary>
    /// The document in question by this notification.
    /// </summary>
    [JsonProperty("document")]
    public DocumentDto? Document { get; set; }
    
    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) until which the notification will persist.
    /// Will be `null` for notifications without expiration.
    /// </summary>
    [JsonProperty("valid_until")]
    public long? ValidUntil { get; set; }
    
    /// <summary>
    /// <code>true</code> if the notification has been marked as read already.
    /// </summary>
    [JsonProperty("read")]
    public bool Read { get; set; }
    
    /// <summary>
    /// The type of the creator of this notification.
    /// </summary>
    [JsonProperty("creator")]
    public NotificationCreatorEnum Creator { get; set; }
    
    /// <summary>
    /// The notification level.
    /// </summary>
    [JsonProperty("level")]
    public NotificationLevelEnum Level { get; set; }
    
    /// <summary>
    /// The type of the notification.
    /// </summary>
    [JsonProperty("class")]
    public NotificationClassEnum Class { get; set; }
    
    /// <summary>
    /// Name of the notification.
    /// </summary>
    [JsonProperty("type")]
    public NotificationTypeEnum? Type { get; set; }
    
    /// <summary>
    /// Additional metadata about the notification.
    /// </summary>
    [JsonProperty("metadata")]
    public NotificationMetadataDto? Metadata { get; set; }
}
