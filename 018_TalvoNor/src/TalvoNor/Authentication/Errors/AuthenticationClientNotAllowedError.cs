using ElviDex.SDK.Authentication.DTO;
using System.Net.Http;


namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Represents a client not allowed error response from the Authentication Backend.
    /// </summary>
    /// <inheritdoc/>
    public class AuthenticationClientNotAllowedError : AuthenticationClientError
    {
        /// <inheritdoc/>
        public AuthenticationClientNotAllowedError(string message) : base(message) { }

        /// <inheritdoc/>
        public AuthenticationClientNotAllowedError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }

        /// <inheritdoc/>
        public AuthenticationClientNotAllowedError(AuthenticationErrorResponseDto response) : base(response) { }

        /// <inheritdoc/>
        public AuthenticationClientNotAllowedError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    };
}
