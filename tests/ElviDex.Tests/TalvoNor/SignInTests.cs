/*
 * Tests the SDK's authentication client against the shared backend fixture: password sign-in
 * followed by token refresh and logout, a rejected wrong password, and the browser
 * authorization-code flow with PKCE. In that last flow the test acts as the browser, posting
 * credentials to the authorize endpoint and reading the code from the redirect. Each test builds
 * its own SDK from the fixture, so sign-in state does not carry over between tests.
 */
using System.Net.Http;
using System.Web;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Util;
using Xunit;

namespace ElviDex.Tests.TalvoNor
{
    [Collection("Backend")]
    public class SignInTests
    {
        private readonly BackendFixture backend;

        public SignInTests(BackendFixture backend) => this.backend = backend;

        [Fact]
        public async Task SignInRefreshAndLogOut()
        {
            var sdk = backend.NewSdk();
            var auth = sdk.AuthenticationClient;

            var first = await auth.Authenticate(BackendFixture.User, BackendFixture.Password);
            var user = await sdk.LoggedInUser;
            Assert.Equal(auth.GetUserId(), user.Id);
            Assert.NotNull(user.Organization);

            var refreshed = await auth.RefreshToken();
            // Refresh must issue a new refresh token, and the new access token, passed explicitly
            // to GetUserId, must still resolve to the same user.
            Assert.NotEqual(first.RefreshToken, refreshed.RefreshToken);
            Assert.Equal(user.Id, auth.GetUserId(refreshed.AccessToken));

            // After logout the client holds no tokens and no logged-in user, so a further refresh
            // is expected to throw the missing-refresh-token error.
            sdk.Logout();
            Assert.False(auth.IsAuthenticated);
            Assert.False(auth.HasRefreshToken);
            Assert.Null(sdk.LoggedInUser);
            await Assert.ThrowsAsync<AuthenticationRefreshTokenMissingError>(() => auth.RefreshToken());
        }

        [Fact]
        public async Task WrongPasswordGivesInvalidCredentials()
        {
            var sdk = backend.NewSdk();
            await Assert.ThrowsAsync<AuthenticationInvalidCredentialsError>(() => sdk.AuthenticationClient.Authenticate(BackendFixture.User, "wrong"));
            // A failed sign-in must leave the client unauthenticated.
            Assert.False(sdk.AuthenticationClient.IsAuthenticated);
        }

        /// <summary>
        /// The browser sign-in: the sign-in page sends the browser back to the SDK's redirect uri with a code, which the
        /// SDK exchanges with its PKCE verifier; a code is good for one exchange.
        /// </summary>
        [Fact]
        public async Task BrowserSignInCodeIsExchangedForTokens()
        {
            var sdk = backend.NewSdk();
            var verifier = SDKUtil.CreateCryptoSafeRandomString();
            var redirectUri = "http://127.0.0.1:1/";
            string code;
            // Redirects are turned off so the Location header, which carries state and code, can
            // be read instead of followed; nothing is ever sent to the redirect uri's port.
            using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                // The challenge is the Base64 of the SHA-256 of the verifier, declared as S256, so
                // the later exchange only succeeds with the same verifier.
                var page = await http.PostAsync(backend.BaseUrl + "/oauth/authorize", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["state"] = "s1", ["response_type"] = "code", ["client_id"] = sdk.AuthenticationClient.ClientId,
                    ["code_challenge"] = SDKUtil.Base64Encode(SDKUtil.ComputeSHA256(verifier)), ["code_challenge_method"] = "S256",
                    ["redirect_uri"] = redirectUri, ["username"] = BackendFixture.User, ["password"] = BackendFixture.Password,
                }));
                var query = HttpUtility.ParseQueryString(page.Headers.Location.Query);
                Assert.Equal("s1", query["state"]);
                code = query["code"];
            }

            await sdk.AuthenticationClient.AuthenticateUsingCodeAuthorization(code, redirectUri, verifier);
            Assert.Equal((await sdk.LoggedInUser).Id, sdk.AuthenticationClient.GetUserId());

            // Presenting the same code a second time must fail with a client error.
            await Assert.ThrowsAsync<AuthenticationClientError>(() => sdk.AuthenticationClient.AuthenticateUsingCodeAuthorization(code, redirectUri, verifier));
        }
    }
}
