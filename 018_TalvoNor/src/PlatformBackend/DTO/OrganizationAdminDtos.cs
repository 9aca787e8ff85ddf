/*
 * Describes organization JSON records as a chain of inheriting classes. The member shape extends
 * the public organization shape, the administrator shape adds timestamps, the owner shape adds
 * status, and the admin shape adds deletion time, customer id and backend-system id. Deserializing
 * into a deeper class also fills every key of the shallower classes, so a caller picks the class
 * that matches how much the response carries. Two small shapes cover the SSO provider name and the
 * token response, which pairs an access token with its backend system.
 */
using ElviDex.Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    /// <summary>
    /// Organization member DTO.
    /// </summary>
    public class OrganizationMemberDto : OrganizationPublicDto
    {
        #pragma warning disable CS1591
        /// <summary>
        /// Accessdomains holds DomainDto objects with an id and a name here, while the same key
        /// takes plain strings in ModelCreateDto.
        /// </summary>
        [JsonProperty("accessdomains")]
        public List<DomainDto> Accessdomains { get; set; }
        [JsonProperty("visibility")]
        public VisibilityEnum Visibility { get; set; }
        [JsonProperty("allow_sharing")]
        public bool AllowSharing { get; set; }
        [JsonProperty("allow_link_sharing")]
        public bool AllowLinkSharing { get; set; }
        [JsonProperty("allow_expose_email")]
        public bool AllowExposeEmail { get; set; }
        [JsonProperty("allow_webhook")]
        public bool AllowWebhook { get; set; }
        /// <summary>
        /// Reuses BackendSystemDto, the same nested shape that OrganizationTokenResponseDto
        /// carries.
        /// </summary>
        [JsonProperty("backend_system")]
        public BackendSystemDto BackendSystem { get; set; }
        /// <summary>
        /// These flags are non-nullable bools. A flag missing from the JSON keeps false and cannot
        /// be told apart from an explicit false.
        /// </summary>
        [JsonProperty("force_require_token")]
        public bool ForceRequireToken { get; set; }
        [JsonProperty("limit_credit_consumption")]
        public bool LimitCreditConsumption { get; set; }
        [JsonProperty("used_credits")]
        public UsedCreditsDto UsedCredits { get; set; }
        [JsonProperty("openid_provider")]
        public string OpenIdProvider { get; set; }
        [JsonProperty("domain")]
        public string Domain { get; set; }
        [JsonProperty("domains")]
        public List<OrganizationDomainSsoDto> Domains { get; set; }
        [JsonProperty("app_builder_slug")]
        public string AppBuilderSlug { get; set; }
        [JsonProperty("default_team")]
        public string DefaultTeam { get; set; }
        [JsonProperty("filter_by_team")]
        public bool FilterByTeam { get; set; }
        /// <summary>
        /// MaxExcessCredits is a non-nullable Int64, so an absent key leaves 0. The timestamps in
        /// the derived classes use Int64? and stay null instead.
        /// </summary>
        [JsonProperty("max_excess_credits")]
        public Int64 MaxExcessCredits { get; set; }
        [JsonProperty("credit_limit_exceeded")]
        public bool CreditLimitExceeded { get; set; }
        [JsonProperty("subscription_status")]
        public string SubscriptionStatus { get; set; }
        [JsonProperty("subscription_name")]
        public string SubscriptionName { get; set; }
        #pragma warning restore CS1591
    }
    /// <summary>
    /// Organization administrator DTO.
    /// </summary>
    public class OrganizationAdministratorDto : OrganizationMemberDto
    {
        #pragma warning disable CS1591
        [JsonProperty("created_at")]
        public Int64? CreatedAt { get; set; }
        [JsonProperty("updated_at")]
        public Int64? UpdatedAt { get; set; }
        #pragma warning restore CS1591
    }
    /// <summary>
    /// Organization owner DTO.
    /// </summary>
    public class OrganizationOwnerDto : OrganizationAdministratorDto
    {
        #pragma warning disable CS1591
        [JsonProperty("status")]
        public string Status { get; set; }
        #pragma warning restore CS1591
    }
    /// <summary>
    /// Organization admin DTO.
    /// </summary>
    public class OrganizationAdminDto : OrganizationOwnerDto
    {
        #pragma warning disable CS1591
        [JsonProperty("deleted_at")]
        public Int64? DeletedAt { get; set; }
        [JsonProperty("chargebee_customer_id")]
        public string ChargebeeCustomerId { get; set; }
        [JsonProperty("backend_system_id")]
        public string BackendSystemId { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// Organization identify SSO DTO. Contains the openid_provider_name.
    /// </summary>
    public class OrganizationIdentifySSODto
    {
        #pragma warning disable CS1591
        [JsonProperty("openid_provider_name")]
        public string OpenIDProviderName { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// Organization Token Response DTO. Contains the generated json web token and the backend system.
    /// </summary>
    public class OrganizationTokenResponseDto
    {
        #pragma warning disable CS1591
        /// <summary>
        /// AccessToken keeps the token exactly as the JSON string delivered it, because nothing in
        /// this class parses or checks it.
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        [JsonProperty("backend_system")]
        public BackendSystemDto BackendSystem { get; set; }
        #pragma warning restore CS1591
    }
}
