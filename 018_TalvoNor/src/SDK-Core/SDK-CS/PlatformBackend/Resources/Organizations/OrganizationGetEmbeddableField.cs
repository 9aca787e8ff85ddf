/*
 * Embed options for fetching one organization; it has the same members as the organization query
 * list.
 */
namespace ElviDex.SDK.PlatformBackend
{
    public enum OrganizationGetEmbeddableFields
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
