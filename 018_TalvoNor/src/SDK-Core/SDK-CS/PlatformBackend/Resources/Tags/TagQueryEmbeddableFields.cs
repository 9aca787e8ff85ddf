/*
 * Embed options for tag queries, with the same two text names as for get.
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend
{
    public enum TagQueryEmbeddableFields
    {
        [EnumMember(Value = "models_count")]
        ModelsCount,
        [EnumMember(Value = "organization")]
        Organization
    }
}
