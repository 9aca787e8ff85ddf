/*
 * Reports a failed authentication that involves the platform, passing an error code and an
 * optional description to the base error as its response DTO.
 */
using ElviDex.SDK.Authentication.DTO;

namespace ElviDex.SDK.Authentication.Exceptions
{
    /// <summary>
    /// Authentication Error if platform is involved
    /// </summary>
    public class AuthenticationViaPlatformError : AuthenticationError
    {
        /// <summary>
        /// If no description is given, error_description defaults to null, so ErrorDescription
        /// stays null and only Error is set.
        /// </summary>
        public AuthenticationViaPlatformError(string error, string error_description = null) :
            base(new AuthenticationErrorResponseDto()
            {
                Error = error,
                ErrorDescription = error_description
            })
        { }
    }
}
