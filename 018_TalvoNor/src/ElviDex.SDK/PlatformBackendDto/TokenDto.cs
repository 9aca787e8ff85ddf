using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    public class BackendSystemTokenDto
    {

        /// <summary>
        /// Access token
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// The view URL for model rendering and GUI
        /// </summary>
        [JsonProperty("model_view_url")]
        public string ModelViewUrl { get; set; }
    }

    public class ModelTokenDto
    {
        /// <summary>
        /// Access token
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// The view URL for model rendering and GUI
        /// </summary>
        [JsonProperty("model_view_url")]
        public string ModelViewUrl { get; set; }

        /// <summary>
        /// 0.2.1 - Use 'guids' always, 0.2.2 - Will be removed with next major version update
        /// </summary>
        [JsonProperty("guid")]
        public string GeometryBackendId { get; set; }

        /// <summary>
        /// Backend GUIDs assigned to this model
        /// </summary>
        [JsonProperty("guids")]
        public List<string> GeometryBackendIds { get; set; }

        /// <summary>
        /// User IDs to whom the model has been shared
        /// </summary>
        [JsonProperty("user_ids")]
        public List<string> UserIds { get; set; }

        /// <summary>
        /// Organization IDs to which the model has access (experimental)
        /// </summary>
        [JsonProperty("org_ids")]
        public List<string> OrgIds { get; set; }

        /// <summary>
        /// The backend alias if created with a Backend System Access Token
        /// </summary>
        [JsonProperty("backend_system_alias")]
        public string BackendSystemAlias { get; set; }
    }

    public class SecretDto
    {
        [JsonProperty("key")]
        public string Key { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class UserIdentitiesDto
    {
        /// <summary>
        /// Subject identifier
        /// </summary>
        [JsonProperty("sub")]
        public string Sub { get; set; }
        /// <summary>
        /// Timestamp of last session authentication
        /// </summary>
        [JsonProperty("auth_time")]
        public long AuthTime { get; set; }
    }

}
