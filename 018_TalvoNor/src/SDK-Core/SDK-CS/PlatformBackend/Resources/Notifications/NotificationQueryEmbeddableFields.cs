/*
 * Related records that can be embedded in notification query results.
 */
namespace ElviDex.SDK.PlatformBackend
{
    public enum NotificationQueryEmbeddableFields
    {
        Receiver,
        User,
        Model,
        SavedState,
        Document,
        Organization
    }
}
