/*
 * Time bucket sizes for analytics timestamps, with lowercase text names; JSON conversion goes
 * through the attached converter class.
 */
using System.Runtime.Serialization;

using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
namespace ElviDex.SDK.PlatformBackend.DTO
{
    [JsonConverter(typeof(AnalyticsTimestampTypeEnumConverter))]
    public enum AnalyticsTimestampTypeEnum
    {
        /// <summary>
        /// Has no text name; as value 0 it is also the default for an unset field.
        /// </summary>
        Unknown = 0,
        [EnumMember(Value = "hour")]
        Hour = 1,
        [EnumMember(Value = "day")]
        Day = 2,
        [EnumMember(Value = "month")]
        Month = 3,
        [EnumMember(Value = "year")]
        Year = 4
    }
}
