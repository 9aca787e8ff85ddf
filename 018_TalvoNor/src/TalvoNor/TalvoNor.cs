/*
 * Ties one client id to an authentication client and a platform client, both made by the typed
 * factory. The platform client is built on the authentication client. The injected geometry
 * backend client and URL service are kept alongside them. A handler on AuthenticationStatusChanged
 * keeps LoggedInUser in step with the sign-in state, and Login and Logout only call the
 * authentication client.
 */
using System.Threading.Tasks;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Factory;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.Util;

namespace ElviDex.SDK
{
    /// <summary>
    /// The SDK for one client id, resolved from the container with the argument "clientId".
    /// </summary>
    public class TalvoNor : ITalvoNor
    {
        private const int BrowserLoginTimeoutSeconds = 90;

        public TalvoNor(string clientId, ITalvoNorTypedFactory factory, IGeometryBackendClient geometryBackendClient, IPlatformUrlService urlService)
        {
            AuthenticationClient = factory.CreateAuthenticationClient(clientId);
            PlatformClient = factory.CreatePlatformClient(AuthenticationClient);
            GeometryBackendClient = geometryBackendClient;
            UrlService = urlService;
            // On sign-out the user task is dropped. On the first authenticated event a fetch is
            // started and stored without being awaited, and later authenticated events reuse that
            // task instead of fetching again.
            AuthenticationClient.AuthenticationStatusChanged += (sender, e) =>
            {
                if (!e.IsAuthenticated)
                    LoggedInUser = null;
                else if (LoggedInUser == null)
                    LoggedInUser = GetUser();
            };
        }

        public IAuthenticationClient AuthenticationClient { get; }

        public IPlatformClient PlatformClient { get; }

        public IGeometryBackendClient GeometryBackendClient { get; }

        public IPlatformUrlService UrlService { get; }

        public Task<UserDto> LoggedInUser { get; private set; }

        public async Task Login(bool? refreshOnly = null, bool? restart = null)
        {
            // A current, unexpired session makes Login return at once, whatever refreshOnly or
            // restart say.
            if (AuthenticationClient.IsAuthenticated && !AuthenticationClient.IsLatestSuccessResponseExpired())
                return;
            if (refreshOnly == true)
            {
                // Without a refresh token, refreshOnly returns without error and with nobody
                // signed in, so callers see the result only through IsAuthenticated.
                if (AuthenticationClient.HasRefreshToken)
                    await AuthenticationClient.RefreshToken();
                return;
            }
            // A null restart counts as false. The wait for the browser is limited to
            // BrowserLoginTimeoutSeconds, which is 90.
            await AuthenticationClient.AuthenticateViaPlatform(restart == true, BrowserLoginTimeoutSeconds);
        }

        public void Logout()
        {
            AuthenticationClient.Deauthenticate();
        }

        private async Task<UserDto> GetUser()
        {
            // GetUserId is called with no token argument. The user is requested with its
            // organization embedded, and only Data is returned.
            var response = await PlatformClient.UserApi.Get<UserDto>(AuthenticationClient.GetUserId(), true, UserGetEmbeddableFields.Organization);
            return response.Data;
        }
    }
}
