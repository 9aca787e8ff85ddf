using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.Authentication.DTO
{
    /// <summary>
    /// Body of the OIDC Password Credentials Grant request.
    /// </summary>
    public class PasswordCredentialsGrantRequestDto
    {
        [JsonProperty("grant_type")]
        public string GrantType { get; } = "password";

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }

    /// <summary>
    /// Body of the OIDC Refresh Token Grant request.
    /// </summary>
    public class RefreshTokenGrantRequestDto
    {
        [JsonProperty("grant_type")]
        public string GrantType { get; } = "refresh_token";

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
    }

    /// <summary>
    /// Body of the OIDC Authorization Code Grant request (with PKCE code verifier).
    /// </summary>
    public class AuthorizationCodeGrantRequestDto
    {
        [JsonProperty("grant_type")]
        public string GrantType { get; } = "authorization_code";

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("redirect_uri")]
        public string RedirectUri { get; set; }

        [JsonProperty("code_verifier")]
        public string CodeVerifier { get; set; }
    }
}
