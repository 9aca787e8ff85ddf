/*
 * Embed options for fetching a single model, one member per related record; unlike the image
 * lists, these members have no EnumMember names and keep their underscores.
 */
namespace ElviDex.SDK.PlatformBackend
{
    public enum ModelGetEmbeddableFields
    {
        Author_Ticket,
        Backend_Properties,
        Backend_System,
        Backend_Ticket,
        Bookmark,
        Decoration,
        Accessdomains,
        Global_Accessdomains,
        Tags,
        Ticket,
        User,
        Organization,
        Token_View,
        Token_Export,
        Token_Owner,
        Token_Export_Fallback,
        Token_Owner_Fallback,
        Previous_Model,
        Successor_Models
    }
}
