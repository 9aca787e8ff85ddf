/*
 * Holds the filter object for organization session analytics and an internal API class that ties
 * it to the organization_model_sessions resource. The class reuses the generic base resource API,
 * typed to per-timestamp organization session analytics results.
 */
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// Query that allows specifying analytics queries and filters.
/// </summary>
public class OrganizationAnalyticsQuery : Queriable<OrganizationAnalyticsQuery>
{
    /// <summary>
    /// The JSON names are the keys used when the query is serialized. The setters are internal, so
    /// only code in this assembly can assign these values.
    /// </summary>
    [JsonProperty("organization_id")]
    public string OrganizationId { get; internal set; }
    [JsonProperty("timestamp_type")]
    public AnalyticsTimestampTypeEnum TimestampType { get; internal set; }
    [JsonProperty("timestamp_date")]
    public long TimestampDate { get; internal set; }
    [JsonProperty("timestamp")]
    public string Timestamp { get; internal set; }
}

internal class OrganizationAnalyticsApi : BaseResourceApi<OrganizationModelSessionAnalyticsPerTimestampDto,
        OrganizationAnalyticsGetEmbeddableFields,
        OrganizationAnalyticsQueryEmbeddableFields, OrganizationAnalyticsQuery,
        object, object>,
    IOrganizationAnalyticsApi
{
    public OrganizationAnalyticsApi(PlatformHttpClient client) : base(client)
    {
    }

    protected override string ResourcePrefix()
    {
        // This overrides the base class's hook for the resource name.
        return "organization_model_sessions";
    }
}
