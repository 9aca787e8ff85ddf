/*
 * Bucket sizes for credit metrics, with no year bucket. Unknown is -1, so
 * default(CreditMetricTimestampTypeEnum) is Hour, not Unknown.
 */
using System.Runtime.Serialization;

using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
namespace ElviDex.SDK.PlatformBackend.DTO
{
    [JsonConverter(typeof(CreditMetricTimestampTypeEnumConverter))]
    public enum CreditMetricTimestampTypeEnum
    {
        Unknown = -1,
        [EnumMember(Value = "hour")]
        Hour = 0,
        [EnumMember(Value = "day")]
        Day = 1,
        [EnumMember(Value = "month")]
        Month = 2,
    }
}
