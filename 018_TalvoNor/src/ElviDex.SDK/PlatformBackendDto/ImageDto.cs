using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{

    public class ImagePublicDto
    {
        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// URL
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }
        /// <summary>
        /// Alias
        /// </summary>
        [JsonProperty("alias")]
        public string Alias { get; set; }

        /// <summary>
        /// AlternateText
        /// </summary>
        [JsonProperty("alt")]
        public string AlternateText { get; set; }
    }

    public class ImageDto : ImagePublicDto
    {
        /// <summary>
        /// UserId
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId;
        /// <summary>
        /// User
        /// </summary>
        [JsonProperty("user")]
        public UserPublicDto user;
        /// <summary>
        /// Model IDs
        /// </summary>
        [JsonProperty("models")]
        public List<string> ModelIds;
        /// <summary>
        /// Creation date
        /// </summary>
        [JsonProperty("created_at")]
        public long? CreatedAt;

        /// <summary>
        /// Update date
        /// </summary>
        [JsonProperty("updated_at")]
        public long? UpdatedAt;
    }

    public class ImageAdminDto : ImageDto
    {
    }

}
