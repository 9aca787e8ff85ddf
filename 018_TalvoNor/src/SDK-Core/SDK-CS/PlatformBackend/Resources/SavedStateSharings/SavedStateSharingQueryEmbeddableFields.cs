/*
 * Embeds for sharing queries; SavedState uses the underscored text "saved_state".
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend
{
    public enum SavedStateSharingQueryEmbeddableFields
    {
        [EnumMember(Value = "user")]
        User,
        [EnumMember(Value = "saved_state")]
        SavedState,
        [EnumMember(Value = "provider")]
        Provider
    }
}
