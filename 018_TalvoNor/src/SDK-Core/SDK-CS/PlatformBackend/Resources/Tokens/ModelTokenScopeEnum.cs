/*
 * Scopes a model token can carry, with dotted text names such as "group.view". Unknown is 0 and
 * has no text name, so an unset scope reads as Unknown.
 */
using System.Runtime.Serialization;

using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
namespace ElviDex.SDK.PlatformBackend.DTO
{
    [JsonConverter(typeof(ModelTokenScopeEnumConverter))]
    public enum ModelTokenScopeEnum
    {
        Unknown = 0,
        [EnumMember(Value = "group.view")]
        GroupView = 1,
        [EnumMember(Value = "group.export")]
        GroupExport = 2,
        [EnumMember(Value = "group.owner")]
        GroupOwner = 3,
        [EnumMember(Value = "group.analytics")]
        GroupAnalytics = 4,
        [EnumMember(Value = "file.download")]
        FileDownload = 5
    }
}
