using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    public class ModelBaseDto
    {
        /// <summary>
        /// Description
        /// </summary>
        [JsonProperty("description")]
        public string? Description { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty("id")]
        public string? Id { get; set; }

        /// <summary>
        /// Slug
        /// </summary>
        [JsonProperty("slug")]
        public string? Slug { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        [JsonProperty("title")]
        public string? Title { get; set; }

        /// <summary>
        /// Thumbnail url
        /// </summary>
        [JsonProperty("thumbnail_url")]
        public string ThumbnailUrl { get; set; }
    }

    public class ModelBlockingReasonsDto
    {
        [JsonProperty("credit_limit")]
        public bool? CreditLimit { get; set; }
        [JsonProperty("owner")]
        public bool? Owner { get; set; }
        [JsonProperty("plugin_permission")]
        public bool? PluginPermission { get; set; }
    }

    public class ModelPublicDto : PolicyPermissionsDto<PolicyAliasModelEnum, PermissionModelEnum>
    {
        /// <summary>
        /// Creation date
        /// </summary>
        [JsonProperty("created_at")]
        public long? CreatedAt { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Slug
        /// </summary>
        [JsonProperty("slug")]
        public string Slug { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Thumbnail url
        /// </summary>
        [JsonProperty("thumbnail_url")]
        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// Images used to decorate the model wide style search pages
        /// </summary>
        [JsonProperty("decoration")]
        public List<ImagePublicDto> Decoration { get; set; }

        /// <summary>
        /// The user which created the model
        /// </summary>
        [JsonProperty("user")]
        public UserMinimalDto User { get; set; }

        /// <summary>
        /// The tags of this model, a model can have multiple tags
        /// </summary>
        [JsonProperty("tags")]
        public List<TagDto> Tags { get; set; }

        /// <summary>
        /// Backend System
        /// </summary>
        [JsonProperty("backend_system")]
        public BackendSystemDto BackendSystem { get; set; }

        /// <summary>
        /// Whether the model is bookmarked (only available for logged in users)
        /// </summary>
        [JsonProperty("bookmark")]
        public BookmarkDto Bookmark { get; set; }


        /// <summary>
        /// Public ticket for this model
        /// </summary>
        [JsonProperty("ticket")]
        public ModelTicketDto Ticket { get; set; }

        /// <summary>
        /// Model Visibility
        /// </summary>
        [JsonProperty("visibility")]
        public VisibilityEnum Visibility { get; set; }

        /// <summary>
        /// Nominal Visibility of the model, ignore distinction between unlisted and public
        /// </summary>
        [JsonProperty("visibility_nominal")]
        public VisibilityEnum VisibilityNominal { get; set; }

        /// <summary>
        /// 0.2.0 - Use guid instead, 0.2.1 - Will be removed with next major version update
        /// </summary>
        [JsonProperty("guid")]
        public string GeometryBackendId { get; set; }

        /// <summary>
        /// The organization
        /// </summary>
        [JsonProperty("organization")]
        public OrganizationPublicDto Organization { get; set; }

        /// <summary>
        /// Whether the model is featured
        /// </summary>
        [JsonProperty("featured")]
        public bool? Featured { get; set; }

        /// <summary>
        /// A token to be used for accessing the model in this microservice (only for own models, only through API-access)
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// Whether webhooks are allowed for this model
        /// </summary>
        [JsonProperty("allow_webhook")]
        public bool AllowWebhook { get; set; }

        /// <summary>
        /// Model's settings
        /// </summary>
        [JsonProperty("settings")]
        public ModelSettingsDto Settings { get; set; }

        /// <summary>
        /// Organization's settings
        /// </summary>
        [JsonProperty("organization_settings")]
        public ModelOrganizationSettingsDto OrganizationSettings { get; set; }

        /// <summary>
        /// Get or sets the reasons why further SDK calls are not allowed.
        /// </summary>
        [JsonProperty("blocking_reasons")]
        public ModelBlockingReasonsDto BlockingReasons { get; set; }

        /// <summary>
        /// Get or sets the id of the previous version, if there is one
        /// </summary>
        [JsonProperty("prev_id")]
        public string? PrevId { get; set; }

        /// <summary>
        /// Get or sets the whether there is a next version
        /// </summary>
        [JsonProperty("has_successor")]
        public bool? HasSuccessor { get; set; }
    }

    public class ModelDto : ModelPublicDto
    {
        /// <summary>
        /// Model Status
        /// </summary>
        [JsonProperty("status")]
        public ModelStatusEnum Status { get; set; }

        /// <summary>
        /// Timestamp of the time the model was last updated. Server-generated.
        /// </summary>
        [JsonProperty("updated_at")]
        public long? UpdatedAt { get; set; }

        /// <summary>
        /// Backend properties
        /// </summary>
        [JsonProperty("backend_properties")]
        public ModelBackendPropertiesDto BackendProperties { get; set; }

        /// <summary>
        /// Backend ticket
        /// </summary>
        [JsonProperty("backend_ticket")]
        public ModelTicketDto BackendTicket { get; set; }

        /// <summary>
        /// Author ticket
        /// </summary>
        [JsonProperty("author_ticket")]
        public ModelTicketDto AuthorTicket { get; set; }

        /// <summary>
        /// Access domains of the model as set by the model author
        /// </summary>
        [JsonProperty("accessdomains")]
        public List<DomainDto> Accessdomains { get; set; }

        /// <summary>
        /// Access domains set by the organization
        /// </summary>
        [JsonProperty("global_accessdomains")]
        public List<DomainDto> GlobalAccessdomains { get; set; }

        /// <summary>
        /// Whether global access domains are used WRT model author setting
        /// </summary>
        [JsonProperty("use_global_accessdomains")]
        public bool? UseGlobalAccessdomains { get; set; }

        /// <summary>
        /// Link Sharing Slug
        /// </summary>
        [JsonProperty("link_sharing_slug")]
        public string LinkSharingSlug { get; set; }

        /// <summary>
        /// Access to backend
        /// </summary>
        [JsonProperty("backend_access")]
        public bool? BackendAccess { get; set; }

        /// <summary>
        /// Whether a token is required
        /// </summary>
        [JsonProperty("require_token")]
        public bool? RequireToken { get; set; }

        /// <summary>
        /// Document ID
        /// </summary>
        [JsonProperty("document_id")]
        public string DocumentId { get; set; }

        /// <summary>
        /// Whether to allow direct API embedding (i.e. don't validate referer and origin)
        /// </summary>
        [JsonProperty("allow_direct_embedding")]
        public bool? AllowDirectEmbedding { get; set; }

        /// <summary>
        /// For model authors: a comment about this model (the value will not be visible to others)
        /// </summary>
        [JsonProperty("comment")]
        public string Comment { get; set; }
    }

    public class ModelAdminDto : ModelDto
    {
        /// <summary>
        /// Timestamp of the time the model was soft deleted. Server-generated.
        /// </summary>
        [JsonProperty("deleted_at")]
        public long? DeletedAt { get; set; }
    }

    public class ModelSlugSwapResponseDto
    {
        /// <summary>
        /// First model
        /// </summary>
        [JsonProperty("model_a")]
        public ModelPublicDto ModelA { get; set; }

        /// <summary>
        /// Second model
        /// </summary>
        [JsonProperty("model_b")]
        public ModelPublicDto ModelB { get; set; }

    }
}
