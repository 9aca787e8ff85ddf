using ElviDex.SDK.Authentication.DTO;
using System.Net.Http;


namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Represents a refresh token expired error response from the Authentication Backend.
    /// </summary>
    /// <inheritdoc/>
    public class AuthenticationRefreshTokenExpiredError : AuthenticationClientError
    {
        /// <inheritdoc/>
        public AuthenticationRefreshTokenExpiredError(string message) : base(message) { }

        /// <inheritdoc/>
        public AuthenticationRefreshTokenExpiredError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }

        /// <inheritdoc/>
        public AuthenticationRefreshTokenExpiredError(AuthenticationErrorResponseDto response) : base(response) { }

        /// <inheritdoc/>
        public AuthenticationRefreshTokenExpiredError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    };
}
