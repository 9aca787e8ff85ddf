/*
 * Embed options for image queries; here the text is the plural "models".
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend
{
    public enum ImageQueryEmbeddableFields
    {
        [EnumMember(Value = "user")]
        User,
        [EnumMember(Value = "models")]
        Models
    }
}
