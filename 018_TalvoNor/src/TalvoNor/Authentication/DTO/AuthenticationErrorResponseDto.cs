using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.Authentication.DTO
{
    /// <summary>
    /// Error response of the authentication backend [RFC6749 5.2].
    /// </summary>
    public class AuthenticationErrorResponseDto
    {
        /// <summary>
        /// Error code.
        /// </summary>
        [JsonProperty("error")]
        public string Error { get; set; }

        /// <summary>
        /// Human-readable error message.
        /// </summary>
        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(ErrorDescription) ? Error : $"{ErrorDescription} ({Error})";
        }
    }
}
