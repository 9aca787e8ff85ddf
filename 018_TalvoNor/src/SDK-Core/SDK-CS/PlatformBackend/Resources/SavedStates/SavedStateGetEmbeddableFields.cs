/*
 * Related records that can be embedded when fetching one saved state.
 */
namespace ElviDex.SDK.PlatformBackend
{
    public enum SavedStateGetEmbeddableFields
    {
        Model,
        Owner,
        Image,
        Organization
    }
}
