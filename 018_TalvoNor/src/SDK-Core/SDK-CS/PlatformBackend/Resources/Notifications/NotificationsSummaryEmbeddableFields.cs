/*
 * Counts a notification summary can include: "total" and "unread".
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend
{
    public enum NotificationsSummaryEmbeddableFields
    {
        [EnumMember(Value = "total")]
        Total,
        [EnumMember(Value = "unread")]
        Unread,
    }
}
