using System.Runtime.Serialization;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    [JsonConverter(typeof(NotificationCreatorEnumConverter))]
    public enum NotificationCreatorEnum
    {
        Unknown = 0,
        ///<summary>Notifications created by the ElviDex Platform like computation failed.</summary>
        [EnumMember(Value = "platform")]
        Platform = 1,
        ///<summary>Notifications created by user actions like sharing</summary>
        [EnumMember(Value = "user")]
        User = 2,
        ///<summary>Notifications created based on a webhook.</summary>
        [EnumMember(Value = "webhook")]
        Webhook = 3
    }
}
