/*
 * Defines the JSON shapes exchanged with the platform backend for models, model tokens, bookmarks,
 * backend systems, domains and backend messages. Each member's JsonProperty attribute binds it to
 * a snake_case wire name, so a C# name can be renamed freely but the attribute string must stay as
 * it is. Callers fill the create, patch, slug swap, token and bookmark-create shapes, and the JSON
 * serializer fills the rest. The admin variants inherit from their base DTO, so one JSON object
 * carries both the shared fields and the admin-only fields.
 */
namespace ElviDex.SDK.PlatformBackend.DTO
{
    using System;
    using System.Collections.Generic;
    using ElviDex.Newtonsoft.Json;

    /// <summary>
    /// Model create DTO.
    /// </summary>
    public class ModelCreateDto
    {
        #pragma warning disable CS1591
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("filename")]
        public string Filename { get; set; }
        /// <summary>
        /// FileType is a non-nullable enum. When it is never assigned it still holds the enum's
        /// default member, so an unset value cannot be told apart from that member.
        /// </summary>
        [JsonProperty("ftype")]
        public ModelFileTypeEnum FileType { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("comment")]
        public string Comment { get; set; }
        [JsonProperty("tags")]
        public List<string> Tags { get; set; }
        [JsonProperty("accessdomains")]
        public List<string> Accessdomains { get; set; }
        [JsonProperty("visibility")]
        public VisibilityEnum Visibility { get; set; }
        /// <summary>
        /// These two flags are plain bool, so an unassigned flag holds false. Unlike in the patch
        /// shape, there is no null that could mean the value was not given.
        /// </summary>
        [JsonProperty("use_global_accessdomains")]
        public bool UseGlobalAccessdomains { get; set; }
        [JsonProperty("backendaccess")]
        public bool Backendaccess { get; set; }
        /// <summary>
        /// RequireToken is the only nullable flag in the create shape. Null leaves the choice
        /// unstated, while true or false sets it explicitly.
        /// </summary>
        [JsonProperty("require_token")]
        public bool? RequireToken { get; set; }
        [JsonProperty("prev_id")]
        public string PrevId { get; set; }
        [JsonProperty("backend_system_alias")]
        public string BackendSystemAlias { get; set; }

        #pragma warning restore CS1591
    }

    /// <summary>
    /// Model patch DTO.
    /// </summary>
    public class ModelPatchDto
    {
        #pragma warning disable CS1591
        /// <summary>
        /// Every value-type member of the patch shape is nullable, and every reference member can
        /// be null. A patch can therefore leave any field unset instead of carrying false or a
        /// default enum. Whether null keys are written or dropped depends on the serializer
        /// settings the caller uses.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("filename")]
        public string Filename { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("comment")]
        public string Comment { get; set; }
        [JsonProperty("tags")]
        public List<string> Tags { get; set; }
        [JsonProperty("accessdomains")]
        public List<string> Accessdomains { get; set; }
        [JsonProperty("visibility")]
        public VisibilityEnum? Visibility { get; set; }
        [JsonProperty("use_global_accessdomains")]
        public bool? UseGlobalAccessdomains { get; set; }
        [JsonProperty("backendaccess")]
        public bool? Backendaccess { get; set; }
        [JsonProperty("decoration")]
        public List<string> Decoration { get; set; }

        [JsonProperty("status")]
        public ModelStatusEnum? Status { get; set; }
        [JsonProperty("link_sharing")]
        public bool? LinkSharing { get; set; }
        [JsonProperty("slug")]
        public string Slug { get; set; }

        [JsonProperty("require_token")]
        public bool? RequireToken { get; set; }
        [JsonProperty("allow_webhook")]
        public bool? AllowWebhook { get; set; }
        [JsonProperty("allow_direct_embedding")]
        public bool? AllowDirectEmbedding { get; set; }

        /// <summary>
        /// Settings and OrganizationSettings nest their own patch shapes as JSON objects under
        /// these keys. Null leaves that nested object unset.
        /// </summary>
        [JsonProperty("settings")]
        public ModelSettingsPatchDto Settings { get; set; }
        [JsonProperty("organization_settings")]
        public ModelOrganizationSettingsPatchDto OrganizationSettings { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// Inherits every patch member, so the admin form serializes all the base patch keys plus the
    /// three admin-only keys below in one flat object.
    /// </summary>
    public class ModelPatchAdminDto : ModelPatchDto
    {
        #pragma warning disable CS1591
        [JsonProperty("featured")]
        public bool? Featured { get; set; }

        [JsonProperty("user_id")]
        public string UserId { get; set; }
        [JsonProperty("backend_system_id")]
        public string BackendSystemId { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// ModelSlugSwapDto
    /// </summary>
    public class ModelSlugSwapDto
    {
        #pragma warning disable CS1591
        [JsonProperty("other")]
        public string Other { get; set; }
        [JsonProperty("other_slug")]
        public string OtherSlug { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// ModelTokenCreateDto
    /// </summary>
    public class ModelTokenCreateDto
    {

        #pragma warning disable CS1591
        /// <summary>
        /// Id takes a single string, while Ids, UserIds and OrgIds take sequences. Any IEnumerable
        /// can be assigned, and it is enumerated into a JSON array only when the DTO is serialized.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("ids")]
        public IEnumerable<string> Ids { get; set; }
        [JsonProperty("user_ids")]
        public IEnumerable<string> UserIds { get; set; }
        [JsonProperty("org_ids")]
        public IEnumerable<string> OrgIds { get; set; }

        [JsonProperty("backend_system_alias")]
        public string BackendSystemAlias { get; set; }
        [JsonProperty("scope")]
        public List<ModelTokenScopeEnum> Scope { get; set; }
        /// <summary>
        /// Lifetime is nullable, so a token request can leave it null instead of sending 0.
        /// </summary>
        [JsonProperty("lifetime")]
        public int? Lifetime { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// BookmarkCreateDto
    /// </summary>
    public class BookmarkCreateDto
    {
        #pragma warning disable CS1591
        [JsonProperty("model_id")]
        public string ModelId { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// Backend system DTO.
    /// </summary>
    public class BackendSystemDto
    {
        #pragma warning disable CS1591
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("model_view_url")]
        public string ModelViewUrl { get; set; }
        [JsonProperty("alias")]
        public string Alias { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// BackendSystemAdminDto
    /// </summary>
    public class BackendSystemAdminDto : BackendSystemDto
    {
        #pragma warning disable CS1591
        /// <summary>
        /// Extends BackendSystemDto, so deserializing admin JSON fills id, model_view_url, alias
        /// and description as well. The timestamps and limits are nullable, so a missing key leaves
        /// them null, but the two bools fall back to false.
        /// </summary>
        [JsonProperty("use_by_default")]
        public bool UseByDefault { get; set; }
        [JsonProperty("is_production")]
        public bool IsProduction { get; set; }
        [JsonProperty("created_at")]
        public Int64? CreatedAt { get; set; }
        [JsonProperty("updated_at")]
        public Int64? UpdatedAt { get; set; }
        [JsonProperty("deleted_at")]
        public Int64? DeletedAt { get; set; }
        [JsonProperty("max_max_comp_time")]
        public Int32? MaxMaxCompTime { get; set; }
        [JsonProperty("max_num_loaded_max")]
        public Int32? MaxNumLoadedMax { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// BookmarkDto
    /// </summary>
    public class BookmarkDto
    {
        #pragma warning disable CS1591
        [JsonProperty("bookmarked")]
        public bool Bookmarked { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// DomainDto
    /// </summary>
    public class DomainDto
    {
        #pragma warning disable CS1591
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// DomainAdminDto
    /// </summary>
    public class DomainAdminDto : DomainDto
    {
        #pragma warning disable CS1591
        /// <summary>
        /// These members are public fields rather than properties. Newtonsoft honours JsonProperty
        /// on fields, so they map the same way as the inherited Id and Name properties.
        /// </summary>
        [JsonProperty("models_count")]
        public Int32? ModelsCount;
        [JsonProperty("models")]
        public List<ModelBaseDto> Models;
        [JsonProperty("created_at")]
        public Int64? CreatedAt;
        [JsonProperty("updated_at")]
        public Int64? UpdatedAt;
        [JsonProperty("deleted_at")]
        public Int64? DeletedAt;
        #pragma warning restore CS1591
    }

    /// <summary>
    /// Every numeric member is nullable and the rest are strings, so any key absent from a message
    /// simply stays null.
    /// </summary>
    public class BackendMessageDto
    {
        #pragma warning disable CS1591
        [JsonProperty("display_message")]
        public string DisplayMessage { get; set; }
        [JsonProperty("user_message")]
        public string UserMessage { get; set; }
        [JsonProperty("used_time")]
        public Int32? UsedTime { get; set; }
        [JsonProperty("max_time")]
        public Int32? MaxTime { get; set; }
        [JsonProperty("max_size")]
        public Int32? MaxSize { get; set; }
        [JsonProperty("deny_reason")]
        public string DenyReason { get; set; }
        [JsonProperty("original_unparsed")]
        public string OriginalUnparsed { get; set; }
        #pragma warning restore CS1591
    }
}
