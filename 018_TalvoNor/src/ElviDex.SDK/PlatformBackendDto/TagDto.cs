using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    public class TagDto
    {
        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class TagAdminDto : TagDto
    {
        /// <summary>
        /// Models Count
        /// </summary>
        [JsonProperty("models_count")]
        public int? ModelsCount { get; set; }
        /// <summary>
        /// Organization ID
        /// </summary>
        [JsonProperty("organization_id")]
        public string OrganizationId { get; set; }
        /// <summary>
        /// Organization
        /// </summary>
        [JsonProperty("organization")]
        public OrganizationPublicDto Organization { get; set; }
        /// <summary>
        /// User ID
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }
        /// <summary>
        /// User
        /// </summary>
        [JsonProperty("user")]
        public UserPublicDto User { get; set; }
        /// <summary>
        /// The creation date
        /// </summary>
        [JsonProperty("created_at")]
        public long? CreatedAt { get; set; }
        /// <summary>
        /// The last update date
        /// </summary>
        [JsonProperty("updated_at")]
        public long? UpdatedAt { get; set; }
        /// <summary>
        /// The delete date
        /// </summary>
        [JsonProperty("deleted_at")]
        public long? DeletedAt { get; set; }
    }
}
