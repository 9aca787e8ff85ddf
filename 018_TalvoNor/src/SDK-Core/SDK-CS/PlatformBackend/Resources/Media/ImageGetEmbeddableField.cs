/*
 * Embed options for fetching one image: its "user" and its singular "model".
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend
{
    public enum ImageGetEmbeddableFields
    {
        [EnumMember(Value = "user")]
        User,
        [EnumMember(Value = "model")]
        Model
    }
}
