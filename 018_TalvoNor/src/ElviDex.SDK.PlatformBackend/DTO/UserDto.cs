/*
 * Defines the JSON shapes of user records and their related data, with JsonProperty binding each
 * property to a key. UserDto extends UserOrganizationMemberDto and nests FeaturesDto,
 * UsedCreditsDto, UserModelStats, DomainDto lists, identity maps and a BackendSystemDto.
 * UserAdminDto adds admin-only fields on top of UserDto. FeaturesDto groups numeric limits,
 * boolean feature flags and three string lists. UserRefreshTokenDto and UserTokenResponseDto are
 * separate token records. Nullable members keep a missing or null key distinct from zero or false,
 * while non-nullable ones fall back to their defaults.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    /// <summary>
    /// Inherits the members of UserOrganizationMemberDto, so its JSON carries those keys as well as
    /// the ones declared here.
    /// </summary>
    public class UserDto : UserOrganizationMemberDto
    {
        [JsonProperty("global_accessdomains")]
        public List<DomainDto> GlobalAccessdomains { get; set; }

        /// <summary>
        /// These three timestamps are nullable longs, so an absent or null key leaves them null
        /// rather than zero.
        /// </summary>
        [JsonProperty("created_at")]
        public long? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public long? UpdatedAt { get; set; }

        [JsonProperty("confirmed_at")]
        public long? ConfirmedAt { get; set; }

        [JsonProperty("newsletter_subscribed")]
        public bool? NewsletterSubscribed { get; set; }

        /// <summary>
        /// Unlike the other keys, this one is capitalised; the attribute string, not the property
        /// name, decides which key is written when serializing.
        /// </summary>
        [JsonProperty("Features")]
        public FeaturesDto Features { get; set; }

        [JsonProperty("backend_system_id")]
        public string BackendSystemId { get; set; }

        [JsonProperty("backend_system")]
        public BackendSystemDto BackendSystem { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("company_name")]
        public string CompanyName { get; set; }

        [JsonProperty("using_reason")]
        public string UsingReason { get; set; }

        [JsonProperty("know_source")]
        public string KnowSource { get; set; }

        [JsonProperty("grasshopper_knowhow")]
        public string GrasshopperKnowhow { get; set; }

        [JsonProperty("industry")]
        public string Industry { get; set; }

        [JsonProperty("used_credits")]
        public UsedCreditsDto UsedCredits { get; set; }

        [JsonProperty("allow_sharing")]
        public bool? AllowSharing { get; set; }

        [JsonProperty("allow_link_sharing")]
        public bool? AllowLinkSharing { get; set; }

        [JsonProperty("expose_email")]
        public bool? ExposeEmail { get; set; }

        [JsonProperty("roles")]
        public List<string> Roles { get; set; }

        [JsonProperty("force_require_token")]
        public bool? ForceRequireToken { get; set; }

        /// <summary>
        /// Maps each mailing key to an on or off flag; a key missing from the map is simply absent,
        /// not false.
        /// </summary>
        [JsonProperty("mailing")]
        public Dictionary<string, bool> Mailing { get; set; }

        /// <summary>
        /// The next four flags are plain bool, so a missing key deserializes as false, and
        /// Newtonsoft rejects an explicit JSON null for them with an error.
        /// </summary>
        [JsonProperty("limit_credit_consumption")]
        public bool LimitCreditConsumption { get; set; }

        [JsonProperty("transfers_accept_any")]
        public bool TransfersAcceptAny { get; set; }

        /// <summary>
        /// The property name is plural but the JSON key is singular: code uses
        /// TransfersClearSharings while the wire format uses transfers_clear_sharing.
        /// </summary>
        [JsonProperty("transfers_clear_sharing")]
        public bool TransfersClearSharings { get; set; }

        [JsonProperty("transfers_accept_shareback")]
        public bool TransfersAcceptShareback { get; set; }

        [JsonProperty("identities")]
        public Dictionary<string, UserIdentitiesDto> Identities { get; set; }

        [JsonProperty("webhook_identifier")]
        public string WebhookIdentifier { get; set; }

        /// <summary>
        /// This is a non-nullable long, whereas FeaturesLimitDto.MaxExcessCredits is a nullable
        /// int, so a missing key reads as 0 on the user but stays null in the limits.
        /// </summary>
        [JsonProperty("max_excess_credits")]
        public long MaxExcessCredits { get; set; }

        [JsonProperty("credit_limit_exceeded")]
        public bool CreditLimitExceeded { get; set; }

        /// <summary>
        /// Holds nested counters per model state; each entry is null when its key is absent.
        /// </summary>
        [JsonProperty("model_stats")]
        public UserModelStats ModelStats { get; set; }
    }

    /// <summary>
    /// Has six state buckets, each an independent UserModelStatEntry with its own count and time
    /// stamp.
    /// </summary>
    public class UserModelStats
    {
        [JsonProperty("uploaded")]
        public UserModelStatEntry Uploaded { get; set; }

        [JsonProperty("confirmed")]
        public UserModelStatEntry Confirmed { get; set; }

        [JsonProperty("denied")]
        public UserModelStatEntry Denied { get; set; }

        [JsonProperty("published")]
        public UserModelStatEntry Published { get; set; }

        [JsonProperty("pending")]
        public UserModelStatEntry Pending { get; set; }

        [JsonProperty("deleted")]
        public UserModelStatEntry Deleted { get; set; }
    }

    /// <summary>
    /// Both fields are non-nullable, so a missing count or updated_at reads as 0.
    /// </summary>
    public class UserModelStatEntry
    {
        [JsonProperty("count")]
        public long Count { get; set; }

        [JsonProperty("updated_at")]
        public long UpdatedAt { get; set; }
    }

    /// <summary>
    /// Serializes with every UserDto key plus the four declared here, and can be passed wherever a
    /// UserDto is expected.
    /// </summary>
    public class UserAdminDto : UserDto
    {
        [JsonProperty("active")]
        public bool? Active { get; set; }

        [JsonProperty("deleted_at")]
        public long? DeletedAt { get; set; }

        [JsonProperty("chargebee_customer_id")]
        public string ChargebeeCustomerId { get; set; }

        [JsonProperty("customerio_id")]
        public string CustomerioId { get; set; }
    }

    /// <summary>
    /// Describes one refresh token tied to a client id, with its created, updated and expiry times
    /// and its request counters.
    /// </summary>
    public class UserRefreshTokenDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("client_name")]
        public string ClientName { get; set; }

        [JsonProperty("updated_at")]
        public long UpdatedAt { get; set; }

        [JsonProperty("created_at")]
        public long CreatedAt { get; set; }

        [JsonProperty("expire_at")]
        public long ExpireAt { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }

        /// <summary>
        /// NumRequests and MaxRequests are plain int, so both read as 0 when absent; nothing here
        /// checks NumRequests against MaxRequests.
        /// </summary>
        [JsonProperty("num_requests")]
        public int NumRequests { get; set; }

        [JsonProperty("max_requests")]
        public int MaxRequests { get; set; }
    }

    /// <summary>
    /// Pairs an access token string with a BackendSystemDto; either stays null when its key is
    /// missing.
    /// </summary>
    public class UserTokenResponseDto
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("backend_system")]
        public BackendSystemDto BackendSystem { get; set; }
    }

    /// <summary>
    /// Holds two separate monthly counters under distinct keys; both default to 0, and nothing here
    /// relates one to the other.
    /// </summary>
    public class UsedCreditsDto
    {
        [JsonProperty("used_credits_current_month")]
        public int UsedCreditsCurrentMonth { get; set; }

        [JsonProperty("used_credits_current_month_v2")]
        public int UsedCreditsCurrentMonthV2 { get; set; }
    }


    /// <summary>
    /// Every limit is a nullable int, so a missing key leaves null, which callers can tell apart
    /// from an explicit 0.
    /// </summary>
    public class FeaturesLimitDto
    {
        [JsonProperty("computation_priority")]
        public int? ComputationPriority { get; set; }

        [JsonProperty("max_comp_time")]
        public int? MaxCompTime { get; set; }

        [JsonProperty("max_export_size")]
        public int? MaxExportSize { get; set; }

        [JsonProperty("max_output_size")]
        public int? MaxOutputSize { get; set; }

        [JsonProperty("max_accessdomains")]
        public int? MaxAccessdomains { get; set; }

        [JsonProperty("max_accessdomains_testing")]
        public int? MaxAccessdomainsTesting { get; set; }

        [JsonProperty("max_credits_per_month")]
        public int? MaxCreditsPerMonth { get; set; }

        [JsonProperty("max_credits_per_month_trial")]
        public int? MaxCreditsPerMonthTrial { get; set; }

        [JsonProperty("max_model_size")]
        public int? MaxModelSize { get; set; }

        [JsonProperty("max_asset_size")]
        public int? MaxAssetSize { get; set; }

        [JsonProperty("max_users")]
        public int? MaxUsers { get; set; }

        [JsonProperty("max_texture_size")]
        public int? MaxTextureSize { get; set; }
        [JsonProperty("max_excess_credits")]
        public int? MaxExcessCredits { get; set; }
    }

    /// <summary>
    /// Each flag is a nullable bool with three states: true, false, or null when the key is absent
    /// or null.
    /// </summary>
    public class FeaturesFeatureDto
    {
        [JsonProperty("backend_api")]
        public bool? BackendApi { get; set; }
        [JsonProperty("backoffice")]
        public bool? BackOffice { get; set; }
        [JsonProperty("desktop_clients")]
        public bool? DesktopClients { get; set; }
        [JsonProperty("direct_embedding")]
        public bool? DirectEmbedding { get; set; }
        [JsonProperty("imports")]
        public bool? Imports { get; set; }
        [JsonProperty("exports")]
        public bool? Exports { get; set; }
        [JsonProperty("iframe_embedding")]
        public bool? IframeEmbedding { get; set; }
        [JsonProperty("private_models")]
        public bool? PrivateModels { get; set; }
        [JsonProperty("private_support")]
        public bool? PrivateSupport { get; set; }
        [JsonProperty("sharing")]
        public bool? Sharing { get; set; }
        [JsonProperty("see_shared")]
        public bool? SeeShared { get; set; }
        [JsonProperty("unbranded")]
        public bool? Unbranded { get; set; }
        [JsonProperty("viewer_api")]
        public bool? ViewerApi { get; set; }
        [JsonProperty("analytics_sessions")]
        public bool? AnalyticsSessions { get; set; }
        [JsonProperty("analytics_computations")]
        public bool? AnalyticsComputations { get; set; }
        [JsonProperty("gemstone")]
        public bool? Gemstone { get; set; }
        [JsonProperty("unlisted_models")]
        public bool? UnlistedModels { get; set; }
        [JsonProperty("saved_states")]
        public bool? SavedStates { get; set; }
        [JsonProperty("download_model")]
        public bool? DownloadModel { get; set; }
        [JsonProperty("private_profile")]
        public bool? PrivateProfile { get; set; }
        [JsonProperty("model_scripts")]
        public bool? ModelScripts { get; set; }
        [JsonProperty("versioning")]
        public bool? Versioning { get; set; }
        [JsonProperty("quicklook")]
        public bool? Quicklook { get; set; }
        [JsonProperty("admin")]
        public bool? Admin { get; set; }
        [JsonProperty("platform_api")]
        public bool? PlatformApi { get; set; }
        [JsonProperty("use_cdn")]
        public bool? UseCdn { get; set; }
        /// <summary>
        /// The property is spelled StarGate while the key is stargate; the attribute decides the
        /// key.
        /// </summary>
        [JsonProperty("stargate")]
        public bool? StarGate { get; set; }
        [JsonProperty("app_builder")]
        public bool? AppBuilder { get; set; }
        [JsonProperty("see_pricing_v2")]
        public bool? SeePricingV2 { get; set; }
        [JsonProperty("use_pricing_v2")]
        public bool? UsePricingV2 { get; set; }
        [JsonProperty("backend_system_admin")]
        public bool? BackendSystemAdmin { get; set; }
    }

    /// <summary>
    /// Combines limits, flags and three string lists into the object found under UserDto.Features;
    /// each list is null, not empty, when its key is missing.
    /// </summary>
    public class FeaturesDto
    {
        [JsonProperty("limit")]
        public FeaturesLimitDto Limit { get; set; }
        [JsonProperty("feature")]
        public FeaturesFeatureDto Feature { get; set; }
        [JsonProperty("plugin")]
        public List<string> Plugin { get; set; }
        [JsonProperty("client")]
        public List<string> Client { get; set; }
        [JsonProperty("backend")]
        public List<string> Backend { get; set; }
    }
}
