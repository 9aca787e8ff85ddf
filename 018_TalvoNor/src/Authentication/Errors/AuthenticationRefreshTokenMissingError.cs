using ElviDex.SDK.Authentication.DTO;
using System.Net.Http;


namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Represents a refresh token missing error response from the Authentication Backend.
    /// </summary>
    /// <inheritdoc/>
    public class AuthenticationRefreshTokenMissingError : AuthenticationError
    {
        /// <inheritdoc/>
        public AuthenticationRefreshTokenMissingError() : base("No refresh token could be found") { }

        /// <inheritdoc/>
        public AuthenticationRefreshTokenMissingError(HttpResponseMessage httpResponseMessage) : base("No refresh token could be found", httpResponseMessage) { }
    };
}
