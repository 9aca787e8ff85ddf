/*
 * Saved-state query embeds, which add ParametersJson to the four members of the get list.
 */
namespace ElviDex.SDK.PlatformBackend
{
    public enum SavedStateQueryEmbeddableFields
    {
        Model,
        Owner,
        Image,
        Organization,
        ParametersJson
    }
}
