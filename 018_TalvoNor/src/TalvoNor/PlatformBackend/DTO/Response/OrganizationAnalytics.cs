using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO.Response;

/// <summary>
/// The session analytics on a duration.
/// </summary>
public class SessionAnalyticsOnDurationDto
{
    /// <summary>
    /// The average session duration in seconds at the given timestamp.
    /// </summary>
    [JsonProperty("avg")]
    public double Avg { get; internal set; }
    
    /// <summary>
    /// The number of sessions at the given timestamp.
    /// </summary>
    [JsonProperty("count")]
    public int Count { get; internal set; }
    
    /// <summary>
    /// The number of billable sessions at the given timestamp.
    /// </summary>
    [JsonProperty("billable_count")]
    public int BillableCount { get; internal set; }
    
    /// <summary>
    /// The maximum session duration in seconds at the given timestamp.
    /// </summary>
    [JsonProperty("max")]
    public double Max { get; internal set; }
    
    /// <summary>
    /// The minimum session duration in seconds at the given timestamp.
    /// </summary>
    [JsonProperty("min")]
    public double Min { get; internal set; }
    
    /// <summary>
    /// The sum of the session durations in seconds at the given timestamp.
    /// </summary>
    [JsonProperty("sum")]
    public double Sum { get; internal set; }
}

/// <summary>
/// The session analytics on action.
/// </summary>
public class SessionAnalyticsOnActionDto : SessionAnalyticsOnDurationDto
{
    /// <summary>
    /// The total number of sessions (at the given timestamp) that were triggered from embedded contexts.
    /// </summary>
    [JsonProperty("sum_embedded")]
    public int SumEmbedded { get; internal set; }
    
    /// <summary>
    /// The total number of sessions (at the given timestamp) that were triggered from used in App. In most cases this will be zero. The only notable exception is the Turntable 360-session (only one session is triggered when the customer downloads the turntable images).
    /// </summary>
    [JsonProperty("sum_app")]
    public int SumApp { get; internal set; }
    
    /// <summary>
    /// The total number of sessions (at the given timestamp) that were triggered from backend contexts (i.e. calls to the SDK).
    /// </summary>
    [JsonProperty("sum_backend")]
    public int SumBackend { get; internal set; }
    
    /// <summary>
    /// The total number of sessions (at the given timestamp) that were triggered from Desktop Viewer.
    /// </summary>
    [JsonProperty("sum_desktop")]
    public int SumDesktop { get; internal set; }
}

/// <summary>
/// The dto that contains the data for each session type.
/// </summary>
public class ModelSessionAnalyticsDto
{
    /// <summary>
    /// The session duration over all session types.
    /// </summary>
    [JsonProperty("duration")]
    public SessionAnalyticsOnDurationDto Duration { get; internal set; }
    
    /// <summary>
    /// The session duration for sessions used in the App Builder (customization turntable).
    /// </summary>
    [JsonProperty("app")]
    public SessionAnalyticsOnDurationDto App { get; internal set; }
    
    /// <summary>
    /// The session duration for sessions started via API request.
    /// </summary>
    [JsonProperty("backend")]
    public SessionAnalyticsOnDurationDto Backend { get; internal set; }
    
    /// <summary>
    /// The session duration for sessions used in the Desktop Stream.
    /// </summary>
    [JsonProperty("desktop")]
    public SessionAnalyticsOnDurationDto Desktop { get; internal set; }
    
    /// <summary>
    /// The session duration for sessions used in an embedded context.
    /// </summary>
    [JsonProperty("embedded")]
    public SessionAnalyticsOnDurationDto Embedded { get; internal set; }
    
    /// <summary>
    /// The statistics of the session duration for each customize action.
    /// </summary>
    [JsonProperty("customize")]
    public SessionAnalyticsOnActionDto Customize { get; internal set; }

    /// <summary>
    /// The statistics of the session duration for each export action.
    /// </summary>
    [JsonProperty("export")]
    public SessionAnalyticsOnActionDto Export { get; internal set; }
}

/// <summary>
/// The user analytics per timestamp session.
/// </summary>
public class UserModelSessionAnalyticsPerTimestampDto
{
    /// <summary>
    /// The user id.
    /// </summary>
    [JsonProperty("user_id")]
    public string UserId { get; internal set; }
    
    /// <summary>
    /// The timestamp type of the analytics.
    /// </summary>
    [JsonProperty("timestamp_type")]
    public AnalyticsTimestampTypeEnum TimestampType { get; internal set; }
    
    /// <summary>
    /// The timestamp reference of the analytics as unix timestamp in seconds (UTC timestamp).
    /// </summary>
    [JsonProperty("timestamp_date")]
    public long TimestampDate { get; internal set; }
    
    /// <summary>
    /// The timestamp of the analytics. It is a formatted date of the timestamp date depending on the timestamp type (UTC formatted date).
    /// </summary>
    [JsonProperty("timestamp")]
    public string Timestamp { get; internal set; }
    
    /// <summary>
    /// The session analytics.
    /// </summary>
    [JsonProperty("data")]
    public ModelSessionAnalyticsDto Data { get; set; }
}

/// <summary>
/// The organization analytics per timestamp session.
/// </summary>
public class OrganizationModelSessionAnalyticsPerTimestampDto
{
    /// <summary>
    /// The organization id.
    /// </summary>
    [JsonProperty("organization_id")]
    public string OrganizationId { get; internal set; }
    
    /// <summary>
    /// The timestamp type of the analytics.
    /// </summary>
    [JsonProperty("timestamp_type")]
    public AnalyticsTimestampTypeEnum TimestampType { get; internal set; }
    
    /// <summary>
    /// The timestamp reference of the analytics as unix timestamp in seconds (UTC timestamp).
    /// </summary>
    [JsonProperty("timestamp_date")]
    public long TimestampDate { get; internal set; }
    
    /// <summary>
    /// The timestamp of the analytics. It is a formatted date of the timestamp date depending on the timestamp type (UTC formatted date).
    /// </summary>
    [JsonProperty("timestamp")]
    public string Timestamp { get; internal set; }
    
    /// <summary>
    /// The session analytics.
    /// </summary>
    [JsonProperty("data")]
    public ModelSessionAnalyticsDto Data { get; set; }
}
