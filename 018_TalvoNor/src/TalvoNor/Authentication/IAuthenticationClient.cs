/*
 * Declares sign-in against the authentication backend by password, by authorization code with a
 * PKCE code verifier, or through the platform. It also covers refresh, sign-out, token access and
 * a status event. TalvoNor drives it through IsAuthenticated, IsLatestSuccessResponseExpired,
 * HasRefreshToken, RefreshToken and AuthenticateViaPlatform.
 */
using ElviDex.SDK.Authentication.DTO;
using System.Threading.Tasks;


namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Client of the Platform Authentication Backend (see <see cref="AuthenticationClient"/>).
    /// </summary>
    public interface IAuthenticationClient
    {
        string ClientId { get; }

        IAuthenticationClientEnvironment Environment { get; }

        AuthenticationSuccessResponseDto LatestSuccessResponse { get; }

        bool IsAuthenticated { get; }

        bool HasRefreshToken { get; }

        /// <summary>
        /// TalvoNor reads e.IsAuthenticated from this event to clear or load its LoggedInUser.
        /// </summary>
        event AuthStatusChangedEventHandler AuthenticationStatusChanged;

        Task<AuthenticationSuccessResponseDto> Authenticate(string username, string password);

        Task<AuthenticationSuccessResponseDto> AuthenticateUsingCodeAuthorization(string code, string redirect_uri, string code_verifier);

        Task<AuthenticationSuccessResponseDto> AuthenticateViaPlatform();

        /// <summary>
        /// TalvoNor passes its restart flag as cancel and a timeout of 90 seconds.
        /// </summary>
        Task<AuthenticationSuccessResponseDto> AuthenticateViaPlatform(bool cancel, int timeoutSeconds);

        void Deauthenticate();

        Task<string> GetAccessToken();

        string GetUserId(string access_token = null);

        bool IsLatestSuccessResponseExpired();

        Task<AuthenticationSuccessResponseDto> RefreshToken();

        bool ClearPersistedRefreshToken();
    }
}
