using ElviDex.SDK.Authentication.DTO;
using System.Net.Http;


namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Represents an invalid credentials error response from the Authentication Backend.
    /// </summary>
    /// <inheritdoc/>
    public class AuthenticationInvalidCredentialsError : AuthenticationClientError
    {
        /// <inheritdoc/>
        public AuthenticationInvalidCredentialsError(string message) : base(message) { }

        /// <inheritdoc/>
        public AuthenticationInvalidCredentialsError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }

        /// <inheritdoc/>
        public AuthenticationInvalidCredentialsError(AuthenticationErrorResponseDto response) : base(response) { }

        /// <inheritdoc/>
        public AuthenticationInvalidCredentialsError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    };
}
