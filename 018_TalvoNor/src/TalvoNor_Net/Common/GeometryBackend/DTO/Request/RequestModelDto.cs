using ElviDex.Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// A model upload request body.
    /// </summary>
    public class RequestModelDto
    {
        /// <summary>
        /// The access domains.
        /// </summary>
        public List<string> Accessdomains { get; set; }

        /// <summary>
        /// The authorization groups.
        /// </summary>
        [JsonProperty("auth_groups")]
        public List<string> AuthGroups { get; set; }

        /// <summary>
        /// Backend access.
        /// </summary>
        public bool? Backendaccess { get; set; }

        /// <summary>
        /// The original file name.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// The type of file model technology.
        /// </summary>
        public ModelFileTypeEnum? Ftype { get; set; }

        /// <summary>
        /// Whether a worker should be started as soon as the model is uploaded.
        /// </summary>
        [JsonProperty("initial_warmup")]
        public bool? InitialWarmup { get; set; }

        /// <summary>
        /// The model ID.
        /// </summary>
        public Guid? Id2 { get; set; }

        /// <summary>
        /// Maximum computation time.
        /// </summary>
        [JsonProperty("max_comp_time")]
        public long? MaxCompTime { get; set; }

        /// <summary>
        /// Maximum export size.
        /// </summary>
        [JsonProperty("max_export_size")]
        public long? MaxExportSize { get; set; }

        /// <summary>
        /// Maximum idle time.
        /// </summary>
        [JsonProperty("max_idle_minutes")]
        public long? MaxIdleMinutes { get; set; }

        /// <summary>
        /// Maximum model size.
        /// </summary>
        [JsonProperty("max_model_size")]
        public long? MaxModelSize { get; set; }

        /// <summary>
        /// Maximum output size.
        /// </summary>
        [JsonProperty("max_output_size")]
        public long? MaxOutputSize { get; set; }

        /// <summary>
        /// Maximum texture size.
        /// </summary>
        [JsonProperty("max_texture_size")]
        public long? MaxTextureSize { get; set; }

        /// <summary>
        /// Maximum wait time.
        /// </summary>
        [JsonProperty("max_wait_time")]
        public long? MaxWaitTime { get; set; }

        /// <summary>
        /// The model name.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The maximum number of concurrently loaded workers.
        /// </summary>
        [JsonProperty("num_loaded_max")]
        public long? NumLoadedMax { get; set; }

        /// <summary>
        /// The minimum number of concurrently loaded workers.
        /// </summary>
        [JsonProperty("num_loaded_min")]
        public long? NumLoadedMin { get; set; }

        /// <summary>
        /// The minimum number of concurrently preloaded checked out workers.
        /// </summary>
        [JsonProperty("num_preloaded_min")]
        public long? NumPreloadedMin { get; set; }

        /// <summary>
        /// The organization ID.
        /// </summary>
        [JsonProperty("org_id")]
        public string OrganizationId { get; set; }

        /// <summary>
        /// The previous ID.
        /// </summary>
        [JsonProperty("prev_id")]
        public Guid? PrevId { get; set; }

        /// <summary>
        /// Whether to include the repository or not.
        /// </summary>
        [JsonProperty("with_repo")]
        public bool? WithRepo { get; set; }

        /// <summary>
        /// Whether the model is public or not.
        /// </summary>
        public bool Pub { get; set; }

        /// <summary>
        /// Whether to require the iframe or not.
        /// </summary>
        [JsonProperty("require_iframe")]
        public bool? RequireIframe { get; set; }

        /// <summary>
        /// Whether to require a ticket or not.
        /// </summary>
        [JsonProperty("require_token")]
        public bool? RequireToken { get; set; }

        /// <summary>
        /// Rate limit per session.
        /// </summary>
        [JsonProperty("session_rate_limit")]
        public long? SessionRateLimit { get; set; }

        /// <summary>
        /// The model trust level.
        /// </summary>
        public ModelTrustEnum? Trust { get; set; }

        /// <summary>
        /// Whether to use the CDN or not.
        /// </summary>
        [JsonProperty("use_cdn")]
        public bool? UseCdn { get; set; }

        /// <summary>
        /// The user ID.
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }

        /// <summary>
        /// The webhook URL.
        /// </summary>
        [JsonProperty("webhook_url")]
        public string WebhookUrl { get; set; }

        /// <summary>
        /// Whether to set a webhook token or not.
        /// </summary>
        [JsonProperty("webhook_token")]
        public bool? WebhookToken { get; set; }
    }
}
