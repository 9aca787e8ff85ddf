/*
 * Model states with lowercase text names, including two failure states, "error_upload" and plain
 * "error". Unknown is 0 and has no text name, so an unset status reads as Unknown.
 */
using System.Runtime.Serialization;

using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
namespace ElviDex.SDK.PlatformBackend.DTO
{
    [JsonConverter(typeof(ModelStatusEnumConverter))]
    public enum ModelStatusEnum
    {
        Unknown = 0,
        [EnumMember(Value = "start")]
        Start = 1,
        [EnumMember(Value = "waiting")]
        Waiting = 2,
        [EnumMember(Value = "confirmed")]
        Confirmed = 3,
        [EnumMember(Value = "done")]
        Done = 4,
        [EnumMember(Value = "pending")]
        Pending = 5,
        [EnumMember(Value = "denied")]
        Denied = 6,
        [EnumMember(Value = "error_upload")]
        ErrorUpload = 7,
        [EnumMember(Value = "error")]
        Error = 8
    }
}
