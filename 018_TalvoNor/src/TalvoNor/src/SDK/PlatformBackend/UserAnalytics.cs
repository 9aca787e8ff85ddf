/*
 * Mirrors the organization analytics file for single users: a filter object keyed by user id and
 * an internal API class bound to the user_model_sessions resource.
 */
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// Query that allows specifying analytics queries and filters.
/// </summary>
public class UserAnalyticsQuery : Queriable<UserAnalyticsQuery>
{
    /// <summary>
    /// user_id takes the place of organization_id, and the three timestamp fields match the
    /// organization query key for key.
    /// </summary>
    [JsonProperty("user_id")]
    public string UserId { get; internal set; }
    [JsonProperty("timestamp_type")]
    public AnalyticsTimestampTypeEnum TimestampType { get; internal set; }
    [JsonProperty("timestamp_date")]
    public long TimestampDate { get; internal set; }
    [JsonProperty("timestamp")]
    public string Timestamp { get; internal set; }
}

/// <summary>
/// The last two generic arguments are object, which leaves those slots of the base API untyped.
/// </summary>
internal class UserAnalyticsApi : BaseResourceApi<UserModelSessionAnalyticsPerTimestampDto,
        UserAnalyticsGetEmbeddableFields,
        UserAnalyticsQueryEmbeddableFields, UserAnalyticsQuery,
        object, object>,
    IUserAnalyticsApi
{
    public UserAnalyticsApi(PlatformHttpClient client) : base(client)
    {
    }

    protected override string ResourcePrefix()
    {
        return "user_model_sessions";
    }
}
