using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    public class UserMinimalDto : PolicyPermissionsDto<PolicyAliasUserEnum, PermissionUserEnum>
    {
        /// <summary>
        /// Id of the user
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// The username of the user
        /// </summary>
        [JsonProperty("username")]
        public string? Username { get; set; }
        /// <summary>
        /// Avatar URL
        /// </summary>
        [JsonProperty("avatar_url")]
        public string? AvatarUrl { get; set; }
        /// <summary>
        /// Slug
        /// </summary>
        [JsonProperty("slug")]
        public string? Slug { get; set; }
        /// <summary>
        /// First name
        /// </summary>
        [JsonProperty("first_name")]
        public string? FirstName { get; set; }
        /// <summary>
        /// Last name
        /// </summary>
        [JsonProperty("last_name")]
        public string? LastName { get; set; }
        /// <summary>
        /// User profile visibility
        /// </summary>
        [JsonProperty("visibility")]
        public VisibilityEnum Visibility { get; set; }
        /// <summary>
        /// Nominal Visibility of the user, ignore the distinction between unlisted and public
        /// </summary>
        [JsonProperty("visibility_nominal")]
        public VisibilityEnum VisibilityNominal { get; set; }
    }

    public class UserPublicDto : UserMinimalDto
    {
        /// <summary>
        /// E-mail
        /// </summary>
        [JsonProperty("email")]
        public string? Email { get; set; }

        /// <summary>
        /// Location
        /// </summary>
        [JsonProperty("location")]
        public string? Location { get; set; }

        /// <summary>
        /// Website
        /// </summary>
        [JsonProperty("website")]
        public string? Website { get; set; }

        /// <summary>
        /// Facebook user id
        /// </summary>
        [JsonProperty("facebook_id")]
        public string? FacebookId { get; set; }

        /// <summary>
        /// Instagram user id
        /// </summary>
        [JsonProperty("instagram_id")]
        public string? InstagramId { get; set; }

        /// <summary>
        /// McNeel Forum user id
        /// </summary>
        [JsonProperty("mcneel_id")]
        public string? McneelId { get; set; }

        /// <summary>
        /// LinkedIn user id
        /// </summary>
        [JsonProperty("linkedin_id")]
        public string? LinkedinId { get; set; }

        /// <summary>
        /// Twitter user id
        /// </summary>
        [JsonProperty("twitter_id")]
        public string? TwitterId { get; set; }
        /// <summary>
        /// Bio
        /// </summary>
        [JsonProperty("bio")]
        public string? Bio { get; set; }

        /// <summary>
        /// The date this user was initially added to the platform, based on their created_at
        /// </summary>
        [JsonProperty("member_since")]
        public string? MemberSince { get; set; }

        /// <summary>
        /// Get or sets the organization's Id 
        /// </summary>
        [JsonProperty("organization_id")]
        public string OrganizationId { get; set; }

        /// <summary>
        /// Get or sets the organization.
        /// </summary>
        [JsonProperty("organization")]
        public OrganizationPublicDto Organization { get; set; }
    }

    public class UserOrganizationMemberDto : UserPublicDto
    {
        [JsonProperty("organization_role")]
        public OrganizationRoleEnum OrganizationRole { get; set; }
        [JsonProperty("organization_team")]
        public string? OrganizationTeam { get; set; }
        [JsonProperty("subscription_status")]
        public string? SubscriptionStatus { get; set; }
        [JsonProperty("subscription_name")]
        public string? SubscriptionName { get; set; }
    }
}
