using System.Threading.Tasks;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.Util;

namespace ElviDex.SDK
{
    /// <summary>
    /// The SDK for one client id: its authentication, platform and geometry backend clients and the platform's page urls.
    /// </summary>
    public interface ITalvoNor
    {
        IAuthenticationClient AuthenticationClient { get; }

        IPlatformClient PlatformClient { get; }

        IGeometryBackendClient GeometryBackendClient { get; }

        IPlatformUrlService UrlService { get; }

        /// <summary>
        /// The signed-in user with its organization, null while nobody is signed in.
        /// </summary>
        Task<UserDto> LoggedInUser { get; }

        /// <summary>
        /// Signs in unless signed in already: with the refresh token, else through the platform's sign-in page in the browser.
        /// </summary>
        /// <param name="refreshOnly">If true, only the refresh token is tried (no browser).</param>
        /// <param name="restart">If true, a sign-in waiting for the browser is cancelled and a new one started.</param>
        Task Login(bool? refreshOnly = null, bool? restart = null);

        /// <summary>
        /// Signs out and forgets the refresh token.
        /// </summary>
        void Logout();
    }
}
