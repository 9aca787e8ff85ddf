using System.Runtime.Serialization;

using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
namespace ElviDex.SDK.PlatformBackend.DTO
{
    [JsonConverter(typeof(ModelTrustEnumConverter))]
    public enum ModelTrustEnum
    {
        Unknown = 0,
        /// <summary>
        /// full:   only models from authors in groups with a trusted authors define in the access domain are executed
        /// </summary>
        [EnumMember(Value = "full")]
        Full = 1,
        /// <summary>
        /// none:   all models are executed, independently of the authors group
        /// </summary>
        [EnumMember(Value = "none")]
        None = 2,
    }
}
