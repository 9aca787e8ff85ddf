/*
 * Lists notification fields, each bound by JsonProperty to a snake_case JSON key. Ids are strings,
 * timestamps are nullable longs, and the category fields are nullable enums from the DTO
 * namespace.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend.DTO;
using System;

namespace ElviDex.SDK.PlatformBackend
{
  public class NotificationQuery : Queriable<NotificationQuery>
  {
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("valid_until")]
    public long? ValidUntil { get; set; }

    [JsonProperty("user_id")]
    public string UserId { get; set; }

    [JsonProperty("model_id")]
    public string ModelId { get; set; }

    [JsonProperty("receiver_id")]
    public string ReceiverId { get; set; }

    [JsonProperty("organization_id")]
    public string OrganizationId { get; set; }

    [JsonProperty("document_id")]
    public string DocumentId { get; set; }

    [JsonProperty("saved_state_id")]
    public string SavedStateId { get; set; }

    [JsonProperty("created_at")]
    public long? CreatedAt { get; set; }

    [JsonProperty("updated_at")]
    public long? UpdatedAt { get; set; }

    /// <summary>
    /// Creator, Level, Class and Type are nullable, so each can stay unset instead of falling back
    /// to its enum's default member.
    /// </summary>
    [JsonProperty("creator")]
    public NotificationCreatorEnum? Creator { get; set; }

    [JsonProperty("level")]
    public NotificationLevelEnum? Level { get; set; }

    [JsonProperty("class")]
    public NotificationClassEnum? Class { get; set; }

    [JsonProperty("type")]
    public NotificationTypeEnum? Type { get; set; }

    /// <summary>
    /// Read is a nullable bool, which gives three states: true, false or no value.
    /// </summary>
    [JsonProperty("read")]
    public bool? Read { get; set; }
  }
}
