/*
 * Embed options when fetching one tag: its model count and its organization.
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend
{
    public enum TagGetEmbeddableFields
    {
        [EnumMember(Value = "models_count")]
        ModelsCount,
        [EnumMember(Value = "organization")]
        Organization
    }
}
