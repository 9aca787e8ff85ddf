using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.Util;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// A credit metrics request body.
    /// </summary>
    public class RequestAnalyticsCreditMetricsDto
    {
        /// <summary>
        /// The metric parameters.
        /// </summary>
        public System.Collections.Generic.List<RequestAnalyticsCreditMetricsPartDto> Parameters { get; set; } = new System.Collections.Generic.List<RequestAnalyticsCreditMetricsPartDto>();
    }
    
    /// <summary>
    /// A credit metrics metric.
    /// </summary>
    public class RequestAnalyticsCreditMetricsPartDto
    {
        /// <summary>
        /// The credit properties to specify to get a certain metric, e.g. model IDs.
        /// </summary>
        [JsonProperty("id")]
        public RequestAnalyticsCreditMetricsIdDto Id { get; set; }

        /// <summary>
        /// The timestamp to query for, or multiple timestamps, in ISO format. If this is
        /// given, "timestamp_from" and "timestamp_to" cannot be given.
        /// </summary>
        [JsonProperty("timestamp")]
        [JsonConverter(typeof(CustomJsonConverter<StringOrStringArrayConverter, StringOrStringArray>))]
        public StringOrStringArray Timestamp { get; set; }

        /// <summary>
        /// A start timestamp to query, in ISO format. Cannot be given together with "timestamp".
        /// </summary>
        [JsonProperty("timestamp_from")]
        public string TimestampFrom { get; set; }

        /// <summary>
        /// An end timestamp to query, in ISO format. Cannot be given together with "timestamp".
        /// </summary>
        [JsonProperty("timestamp_to")]
        public string TimestampTo { get; set; }
    }
    
    /// <summary>
    /// A credit metrics ID.
    /// </summary>
    public class RequestAnalyticsCreditMetricsIdDto
    {
        /// <summary>
        /// The model IDs to query for, or multiple IDs.
        /// </summary>
        [JsonProperty("modelIds")]
        [JsonConverter(typeof(CustomJsonConverter<StringOrStringArrayConverter, StringOrStringArray>))]
        public StringOrStringArray ModelIds { get; set; }

        /// <summary>
        /// The user IDs to query for, or multiple IDs.
        /// </summary>
        [JsonProperty("userIds")]
        [JsonConverter(typeof(CustomJsonConverter<StringOrStringArrayConverter, StringOrStringArray>))]
        public StringOrStringArray UserIds { get; set; }

        /// <summary>
        /// The model organization IDs to query for, or multiple IDs.
        /// </summary>
        [JsonProperty("orgIds")]
        [JsonConverter(typeof(CustomJsonConverter<StringOrStringArrayConverter, StringOrStringArray>))]
        public StringOrStringArray OrgIds { get; set; }

        /// <summary>
        /// System (compute) credit metrics only.
        /// </summary>
        [JsonProperty("systems")]
        public bool? Systems { get; set; }
    }
}
