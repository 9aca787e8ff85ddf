/*
 * Declares the filterable fields of an API client query, each mapped by a JsonProperty attribute
 * to the snake_case name used in the JSON body. The class passes itself as the type argument to
 * Queriable, so filter expressions built on it are typed against these same properties.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;


namespace ElviDex.SDK.PlatformBackend
{
    public class ApiClientQuery : Queriable<ApiClientQuery>
    {
        [ElviDex.Newtonsoft.Json.JsonProperty("client_id")]
        public string ClientId { get; set; }
        [ElviDex.Newtonsoft.Json.JsonProperty("client_name")]
        public string ClientName { get; set; }
        [ElviDex.Newtonsoft.Json.JsonProperty("client_secret")]
        public string ClientSecret { get; set; }
        [ElviDex.Newtonsoft.Json.JsonProperty("refresh_token")]
        public bool RefreshToken { get; set; }
        [ElviDex.Newtonsoft.Json.JsonProperty("access_token_lifetime")]
        public int AccessTokenLifetime { get; set; }
        [ElviDex.Newtonsoft.Json.JsonProperty("refresh_token_lifetime")]
        public int RefreshTokenLifetime { get; set; }
        [ElviDex.Newtonsoft.Json.JsonProperty("refresh_token_limit")]
        public int RefreshTokenLimit { get; set; }
        [ElviDex.Newtonsoft.Json.JsonProperty("required_feature")]
        public string RequiredFeature { get; set; }
    }
}
