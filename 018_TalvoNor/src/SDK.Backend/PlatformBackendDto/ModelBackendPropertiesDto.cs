/*
 * Backend-side model properties as read from JSON: a status string, a message and a settings tree
 * split into compute, ticket, token and model sections. Every section and nearly every scalar is
 * nullable, so a missing key stays null. The exceptions are the FileType and Trust enums, which
 * fall back to their default member.
 */
using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    /// <summary>
    /// Compute limits. Each nullable int stays null when its key is absent, which keeps "not sent"
    /// apart from zero.
    /// </summary>
    public class ModelBackendSettingsComputeDto
    {
        [JsonProperty("deny_scripts")]
        public bool? DenyScripts { get; set; }
        /// <summary>
        /// This enum is not nullable, so an absent ftype key leaves the enum's default value rather
        /// than null.
        /// </summary>
        [JsonProperty("ftype")]
        public ModelFileTypeEnum FileType { get; set; }
        [JsonProperty("initial_warmup")]
        public bool? InitialWarmup { get; set; }
        [JsonProperty("max_comp_time")]
        public int? MaxCompTime { get; set; }
        [JsonProperty("max_export_size")]
        public int? MaxExportSize { get; set; }
        [JsonProperty("max_idle_minutes")]
        public int? MaxIdleMinutes { get; set; }
        [JsonProperty("max_model_size")]
        public int? MaxModelSize { get; set; }
        [JsonProperty("max_output_size")]
        public int? MaxOutputSize { get; set; }
        [JsonProperty("max_texture_size")]
        public int? MaxTextureSize { get; set; }
        [JsonProperty("max_wait_time")]
        public int? MaxWaitTime { get; set; }
        [JsonProperty("num_loaded_max")]
        public int? NumLoadedMax { get; set; }
        [JsonProperty("num_loaded_min")]
        public int? NumLoadedMin { get; set; }
        [JsonProperty("num_preloaded_min")]
        public int? NumPreloadedMin { get; set; }
        [JsonProperty("session_rate_limit")]
        public int? SessionRateLimit { get; set; }
        /// <summary>
        /// As with FileType, a missing trust key cannot be told apart from the default enum member.
        /// </summary>
        [JsonProperty("trust")]
        public ModelTrustEnum Trust { get; set; }
    }

    public class ModelBackendSettingsTokenDto
    {
        [JsonProperty("auth_groups")]
        public List<string>? AuthGroups { get; set; }
        [JsonProperty("require_iframe")]
        public bool? RequireIframe { get; set; }
        [JsonProperty("require_token")]
        public bool? RequireToken { get; set; }
    }

    public class ModelBackendSettingsTicketDto
    {
        /// <summary>
        /// The JSON key pub maps to Public, and backendaccess maps to Backendaccess.
        /// </summary>
        [JsonProperty("pub")]
        public bool? Public { get; set; }
        [JsonProperty("accessdomains")]
        public List<string>? Accessdomains { get; set; }
        [JsonProperty("backendaccess")]
        public bool? Backendaccess { get; set; }
    }

    public class ModelBackendSettingsModelDto
    {
        [JsonProperty("cdn_supported")]
        public bool? CdnSupported { get; set; }
        [JsonProperty("use_cdn")]
        public bool? UseCdn { get; set; }
    }

    public class ModelBackendSettingsDto
    {
        [JsonProperty("compute")]
        public ModelBackendSettingsComputeDto? Compute { get; set; }
        [JsonProperty("ticket")]
        public ModelBackendSettingsTicketDto? Ticket { get; set; }
        [JsonProperty("token")]
        public ModelBackendSettingsTokenDto? Token { get; set; }
        /// <summary>
        /// Without a JsonProperty attribute, the JSON name is taken from the property name Model
        /// instead of a lowercase key like its siblings use.
        /// </summary>
        public ModelBackendSettingsModelDto? Model { get; set; }
    }

    public class ModelBackendPropertiesDto
    {
        /// <summary>
        /// The JSON key stat is read into Status as plain text, not as an enum.
        /// </summary>
        [JsonProperty("stat")]
        public string? Status { get; set; }
        [JsonProperty("msg")]
        public BackendMessageDto? Message { get; set; }
        [JsonProperty("settings")]
        public ModelBackendSettingsDto? Settings { get; set; }
    }
}
