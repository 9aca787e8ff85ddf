/*
 * Grasshopper file formats, "gh" binary and "ghx" XML. Unknown is -1, so the default value is
 * GrasshopperBinary.
 */
using System.Runtime.Serialization;

using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    [JsonConverter(typeof(ModelFileTypeEnumConverter))]
    public enum ModelFileTypeEnum
    {
        Unknown = -1,
        [EnumMember(Value = "gh")]
        GrasshopperBinary = 0,
        [EnumMember(Value = "ghx")]
        GrasshopperXml = 1
    }
}
