/*
 * Severity of a notification, rising in numeric value from info through warning to error; Unknown,
 * 0, is the default.
 */
using System.Runtime.Serialization;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    [JsonConverter(typeof(NotificationLevelEnumConverter))]
    public enum NotificationLevelEnum
    {
        Unknown = 0,
        [EnumMember(Value = "info")]
        Info = 1,
        [EnumMember(Value = "warning")]
        Warning = 2,
        [EnumMember(Value = "error")]
        Error = 3
    }
}
