/*
 * Describes, as JSON-mapped classes, a credit-metrics record: an outer envelope with
 * backend-system and timestamp fields, a "data" payload, and variants for a user or an
 * organization. The payload splits into an "ar" credit total, a "loading" entry, and two parallel
 * groups, "limited" and "default". Each group holds outputs, exports, combined, sessions and
 * computations. Every class is plain properties bound by JsonProperty names, so the JSON key
 * strings, not the C# names, are the contract. Absent keys leave numbers at zero, booleans false
 * and nested objects null.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.SDK.PlatformBackend.DTO.Response
{
    /// <summary>
    /// Loading is the only top-level entry that carries both a credit total and a count.
    /// </summary>
    public class AnalyticsCreditMetricsLoadingDto
    {
        [JsonProperty("credits")]
        public int Credits { get; set; }

        [JsonProperty("count")]
        public int Count { get; set; }
    }

    /// <summary>
    /// Limited outputs report only a count, while default outputs report only credits, so the two
    /// groups cannot share these classes.
    /// </summary>
    public class AnalyticsCreditMetricsRateLimitedOutputsDto
    {
        [JsonProperty("count")]
        public int Count { get; set; }
    }

    public class AnalyticsCreditMetricsRateLimitedExportsDto
    {
        [JsonProperty("credits")]
        public int Credits { get; set; }
    }

    public class AnalyticsCreditMetricsRateLimitedCombinedDto
    {
        [JsonProperty("credits")]
        public int Credits { get; set; }
    }

    /// <summary>
    /// Limited sessions carry credits alongside count and duration; the default sessions class has
    /// no credits key, so a "credits" value sent there is not bound to any property.
    /// </summary>
    public class AnalyticsCreditMetricsRateLimitedSessionsDto
    {
        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("credits")]
        public int Credits { get; set; }

        /// <summary>
        /// Duration is long while counts and credits are int.
        /// </summary>
        [JsonProperty("duration")]
        public long Duration { get; set; }
    }

    public class AnalyticsCreditMetricsRateLimitedComputationsDto
    {
        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("credits")]
        public int Credits { get; set; }

        [JsonProperty("duration")]
        public long Duration { get; set; }

        /// <summary>
        /// The per-chunk breakdown is kept as an untyped JToken, so its shape is not fixed here and
        /// readers must check the token type before walking it.
        /// </summary>
        [JsonProperty("countPerChunks")]
        public JToken CountPerChunks { get; set; }
    }

    /// <summary>
    /// Groups the five categories of the "limited" key; any category missing from the JSON stays
    /// null and needs a null check before its fields are read.
    /// </summary>
    public class AnalyticsCreditMetricsRateLimitedDto
    {
        [JsonProperty("outputs")]
        public AnalyticsCreditMetricsRateLimitedOutputsDto Outputs { get; set; }

        [JsonProperty("exports")]
        public AnalyticsCreditMetricsRateLimitedExportsDto Exports { get; set; }

        [JsonProperty("combined")]
        public AnalyticsCreditMetricsRateLimitedCombinedDto Combined { get; set; }

        [JsonProperty("sessions")]
        public AnalyticsCreditMetricsRateLimitedSessionsDto Sessions { get; set; }

        [JsonProperty("computations")]
        public AnalyticsCreditMetricsRateLimitedComputationsDto Computations { get; set; }
    }

    public class AnalyticsCreditMetricsDefaultOutputsDto
    {
        [JsonProperty("credits")]
        public int Credits { get; set; }
    }

    public class AnalyticsCreditMetricsDefaultExportsDto
    {
        [JsonProperty("credits")]
        public int Credits { get; set; }
    }

    public class AnalyticsCreditMetricsDefaultCombinedDto
    {
        [JsonProperty("credits")]
        public int Credits { get; set; }
    }

    public class AnalyticsCreditMetricsDefaultSessionsDto
    {
        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("duration")]
        public long Duration { get; set; }
    }

    public class AnalyticsCreditMetricsDefaultComputationsDto
    {
        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("credits")]
        public int Credits { get; set; }

        [JsonProperty("duration")]
        public long Duration { get; set; }

        [JsonProperty("countPerChunks")]
        public JToken CountPerChunks { get; set; }
    }

    /// <summary>
    /// Uses the same five keys as the limited group, but several nested types have different field
    /// sets.
    /// </summary>
    public class AnalyticsCreditMetricsDefaultDto
    {
        [JsonProperty("outputs")]
        public AnalyticsCreditMetricsDefaultOutputsDto Outputs { get; set; }

        [JsonProperty("exports")]
        public AnalyticsCreditMetricsDefaultExportsDto Exports { get; set; }

        [JsonProperty("combined")]
        public AnalyticsCreditMetricsDefaultCombinedDto Combined { get; set; }
        [JsonProperty("sessions")]
        public AnalyticsCreditMetricsDefaultSessionsDto Sessions { get; set; }
        [JsonProperty("computations")]
        public AnalyticsCreditMetricsDefaultComputationsDto Computations { get; set; }
    }

    public class AnalyticsCreditMetricsArDto
    {
        [JsonProperty("credits")]
        public int Credits { get; set; }
    }

    public class AnalyticsCreditMetricsBaseDto
    {
        /// <summary>
        /// This payload timestamp is separate from the envelope's own Timestamp and TimestampDate,
        /// and the two are not reconciled anywhere in these classes.
        /// </summary>
        [JsonProperty("timestamp")]
        public int Timestamp { get; set; }
        [JsonProperty("isCompilationDone")]
        public bool IsCompilationDone { get; set; }
        [JsonProperty("ar")]
        public AnalyticsCreditMetricsArDto Ar { get; set; }
        [JsonProperty("loading")]
        public AnalyticsCreditMetricsLoadingDto Loading { get; set; }
        [JsonProperty("limited")]
        public AnalyticsCreditMetricsRateLimitedDto Limited { get; set; }
        [JsonProperty("default")]
        public AnalyticsCreditMetricsDefaultDto Default { get; set; }
    }

    /// <summary>
    /// Envelope shared by the user and organization variants; Data holds the actual metric payload
    /// and is null when "data" is absent.
    /// </summary>
    public class AnalyticsCreditMetricsDto
    {
        [JsonProperty("backend_system_id")]
        public string BackendSystemId { get; set; }

        [JsonProperty("backend_system")]
        public BackendSystemDto BackendSystem { get; set; }

        [JsonProperty("timestamp_type")]
        public CreditMetricTimestampTypeEnum TimestampType { get; set; }

        [JsonProperty("timestamp_date")]
        public int TimestampDate { get; set; }

        [JsonProperty("timestamp")]
        public int Timestamp { get; set; }

        [JsonProperty("data")]
        public AnalyticsCreditMetricsBaseDto Data { get; set; }
    }

    /// <summary>
    /// Adds only the owning user's id; every other key is bound through the inherited properties.
    /// </summary>
    public class AnalyticsCreditMetricsUserDto : AnalyticsCreditMetricsDto
    {
        [JsonProperty("user_id")]
        public string UserId { get; set; }
    }

    /// <summary>
    /// Adds only the owning organization's id on top of the shared envelope.
    /// </summary>
    public class AnalyticsCreditMetricsOrganizationDto : AnalyticsCreditMetricsDto
    {
        [JsonProperty("organization_id")]
        public string OrganizationId { get; set; }
    }
}
