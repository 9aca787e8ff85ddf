/*
 * Embed options for organization queries, with the same members in the same order as the get list.
 */
namespace ElviDex.SDK.PlatformBackend
{
    public enum OrganizationQueryEmbeddableFields
    {
        Accessdomains,
        Backend_System,
        Used_Credits,
        Chargebee_Customer,
        Chargebee_Subscription,
        Chargebee_Plan,
        Chargebee_Addons,
    }
}
