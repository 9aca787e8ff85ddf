/*
 * Member roles in an organization, with lowercase text names. Values rise from Suspended at 1 to
 * Owner at 6, so inserting or reordering members changes the numbers of the roles after them.
 */
using System.Runtime.Serialization;

using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
namespace ElviDex.SDK.PlatformBackend.DTO
{
    [JsonConverter(typeof(OrganizationRoleEnumConverter))]
    public enum OrganizationRoleEnum
    {
        Unknown = 0,
        [EnumMember(Value = "suspended")]
        Suspended = 1,
        [EnumMember(Value = "consumer")]
        Consumer = 2,
        [EnumMember(Value = "user")]
        User = 3,
        [EnumMember(Value = "manager")]
        Manager = 4,
        [EnumMember(Value = "admin")]
        Admin = 5,
        [EnumMember(Value = "owner")]
        Owner = 6
    }
}
