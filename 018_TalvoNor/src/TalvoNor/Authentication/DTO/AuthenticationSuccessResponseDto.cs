using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.Authentication.DTO
{
    /// <summary>
    /// Successful response of the token endpoint (/oauth/token).
    /// </summary>
    public class AuthenticationSuccessResponseDto
    {
        /// <summary>
        /// The access token (a JWT whose "sub" claim is the user id).
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// The refresh token.
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Lifetime of the access token in seconds.
        /// </summary>
        [JsonProperty("expires_in")]
        public long ExpiresIn { get; set; }
    }
}
