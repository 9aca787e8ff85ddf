using System.Runtime.Serialization;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    /// <summary>
    /// While notifications are unspecified and just defined by the receiving site, this enum defines the overall class of the notification.
    /// </summary>
    [JsonConverter(typeof(NotificationClassEnumConverter))]
    public enum NotificationClassEnum
    {        
        Unknown = 0,
        ///<summary>Nofitications about models</summary>
        [EnumMember(Value = "model")]
        Model = 1,
        ///<summary>Nofitications about the account (user account or organization account)</summary>
        [EnumMember(Value = "account")]
        Account = 2,
        ///<summary>Nofitications about the organization</summary>
        [EnumMember(Value = "organization")]
        Organization = 3,
        ///<summary>Nofitications about receiving shared assets (model or document for example)</summary>
        [EnumMember(Value = "sharing")]
        Sharing = 4
    }
}
