/*
 * Model query embeds, where one Tokens member replaces the get list's separate token members.
 */
namespace ElviDex.SDK.PlatformBackend
{
    public enum ModelQueryEmbeddableFields
    {
        Backend_System,
        Bookmark,
        Decoration,
        Accessdomains,
        Global_Accessdomains,
        Tags,
        User,
        Organization,
        Previous_Model,
        Successor_Models,
        Tokens
    }
}
