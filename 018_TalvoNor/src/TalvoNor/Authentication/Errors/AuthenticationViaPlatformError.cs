using ElviDex.SDK.Authentication.DTO;


namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Represents authentication failure errors occurred in interactive platform authentication call.
    /// </summary>
    public class AuthenticationViaPlatformError : AuthenticationError
    {
        /// <param name="error">Error code.</param>
        /// <param name="error_description">Human-readable ASCII error message [<see href="https://datatracker.ietf.org/doc/html/rfc6749#appendix-B">RFC6749 Appendix.B</see>].</param>
        public AuthenticationViaPlatformError(string error, string error_description = null) : base(new AuthenticationErrorResponseDto
        {
            Error = error,
            ErrorDescription = error_description
        })
        { }
    };
}
