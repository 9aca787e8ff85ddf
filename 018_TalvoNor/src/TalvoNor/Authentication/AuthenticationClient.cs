using ElviDex.SDK.Authentication.DTO;
using ElviDex.SDK.Client;
using ElviDex.SDK.Util;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Web;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;


namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Authentication client to communicate with the Platform Authentication Backend (OIDC IAM).
    /// </summary>
    public class AuthenticationClient : BaseHttpClient, IAuthenticationClient
    {
        string _clientId { get; set; }

        /// <summary>
        /// Current client id. Either custom or the ElviDex default.
        /// </summary>
        public string ClientId
        {
            get
            {
                if (!string.IsNullOrEmpty(_clientId))
                    return _clientId;

                // Used when no client ID was given or it is empty.
                return Environment.DefaultClientId;
            }
            private set
            {
                _clientId = value;
            }
        }

        /// <summary>
        /// Constructs a new AuthenticationClient instance.
        /// The client ID will lead to error on authentication functions.
        /// Please use <see cref="AuthenticationClient(string, IAuthenticationClientEnvironment)">this constructor</see> with clientId if the client ID is available.
        /// </summary>
        public AuthenticationClient(IAuthenticationClientEnvironment authenticationClientEnvironment) : base()
        {
            // Environment must be set before the header is added, because the ClientId getter may
            // read Environment.DefaultClientId.
            this.Environment = authenticationClientEnvironment;
            HttpClient.DefaultRequestHeaders.Add("X-ElviDex-Client", ClientId);
        }

        /// <summary>
        /// Constructs a new AuthenticationClient instance with a custom client ID.
        /// </summary>
        public AuthenticationClient(string clientId, IAuthenticationClientEnvironment authenticationClientEnvironment) : base()
        {
            // The client ID is set before the header is added, so the header carries the custom
            // value. The header is added only at construction time.
            this.ClientId = clientId;
            this.Environment = authenticationClientEnvironment;
            HttpClient.DefaultRequestHeaders.Add("X-ElviDex-Client", ClientId);
        }

        /// <summary>
        /// The current platform client environment associated to this client.
        /// </summary>
        public IAuthenticationClientEnvironment Environment { get; private set; }

        /// <summary>
        /// Latest successful authentication response that contains the
        /// access token (and refresh token) used for communication with
        /// the Authentication and the Platform Backend.
        /// </summary>
        public AuthenticationSuccessResponseDto LatestSuccessResponse { get
            {
                return _LatestSuccessResponse;
            }
        private set
            {
                // Compared by reference before the assignment. The event fires only when the
                // instance actually changes, so assigning null twice raises it once.
                bool changed = _LatestSuccessResponse != value ? true : false;

                _LatestSuccessResponse = value;
                
                // Setting null also removes the persisted refresh token for this client ID. Every
                // failed request below therefore wipes the stored token as well as the in-memory
                // login.
                if( _LatestSuccessResponse == null)
                    Environment.ClearRefreshTokenFromRegistry(ClientId);
                else
                {
                    // Expiry is measured from when this client received the response, not from any
                    // time inside the token.
                    _LatestSuccessTimeStamp = DateTime.UtcNow;
                    Environment.SaveRefreshTokenToRegistry(ClientId, _LatestSuccessResponse.RefreshToken);
                }
                // Notify that the authentication status has changed
                if (changed && AuthenticationStatusChanged != null)
                {
                    // IsAuthenticated is read after the field is assigned, so handlers see the new
                    // state.
                    AuthenticationStatusChanged(this, new AuthStatusChangedEventArgs(IsAuthenticated));
                }
            }
        }
        private AuthenticationSuccessResponseDto _LatestSuccessResponse = null;
        private DateTime _LatestSuccessTimeStamp = default(DateTime);

        /// <summary>
        /// Returns true if the user is authenticated by checking whether the latest success response is available.
        /// </summary>
        public bool IsAuthenticated
        {
            get { return LatestSuccessResponse != null; }
        }

        /// <summary>
        /// Event fired when the authentication status changes.
        /// </summary>
        public event AuthStatusChangedEventHandler AuthenticationStatusChanged;

        /// <summary>
        /// Built on each access from the current Environment endpoint. All grants, including
        /// refresh, post to this same endpoint.
        /// </summary>
        string RequestUri { get { return Environment.Endpoint + "/oauth/token"; } }

        async Task<AuthenticationSuccessResponseDto> AuthRequest<TParam>(IHttpTransmittable<TParam> transmittable)
        {
            IHttpResponse response = await ApiRequest<TParam>(RequestUri, RequestType.POST, null, transmittable);
            AuthenticationSuccessResponseDto success;
            try
            {
                await response.ThrowGenericClientAndServerErrors<AuthenticationClientError, AuthenticationServerError, AuthenticationErrorResponseDto>();
            }
            catch (AuthenticationClientError ace)
            {
                LatestSuccessResponse = null;
                var errorDescLower = ace.ErrorResponse.ErrorDescription.ToLower();
                // All three words must appear somewhere in the description, in any order.
                if (errorDescLower.Contains("invalid") && errorDescLower.Contains("username") && errorDescLower.Contains("password"))
                {
                    throw new AuthenticationInvalidCredentialsError(ace.ErrorResponse, response.Response);
                }
                else if (errorDescLower.Contains("not allowed from this client") || errorDescLower.Contains("not supported for this client"))
                {
                    throw new AuthenticationClientNotAllowedError(ace.ErrorResponse, response.Response);
                }
                // Any other client error is rethrown unchanged, keeping its original type and
                // stack.
                throw;
            }
            catch
            {
                // Server and transport errors also clear the login and the persisted token.
                LatestSuccessResponse = null;
                throw;
            }
            // Parsing happens only after the status check passed. Storing the result timestamps it
            // and persists its refresh token.
            success = await response.TryParseJson<AuthenticationSuccessResponseDto, AuthenticationError>(true);
            LatestSuccessResponse = success;
            return success;
        }

        /// <summary>
        /// Authenticates a user issuing the OIDC Password Credentials Grant request using username/password credentials.
        /// </summary>
        /// <param name="username">Username (user email).</param>
        /// <param name="password">Password corresponding to the specified username.</param>
        /// <returns>
        ///     A task that resolves into an instance of type <see cref="AuthenticationSuccessResponseDto"/> when successful.
        /// </returns>
        /// <exception cref="AuthenticationInvalidCredentialsError">When the provided credentials are invalid or the user account doesn't exist.</exception>
        /// <exception cref="AuthenticationClientNotAllowedError">When the client ID is not allowed for password credential authentication.</exception>
        /// <exception cref="AuthenticationClientError">HTTP request to the authentication service failed due to client issues (most likely due to client configuration or rate limiting).</exception>
        /// <exception cref="AuthenticationServerError">A generic error has occurred on the Platform server side.</exception>
        /// <exception cref="AuthenticationError">Other authentication errors has occurred.</exception>
        /// <exception cref="UnirestException">The request content is missing or the passed response class type is invalid.</exception>
        /// <exception cref="HttpRequestException">The request has failed.</exception>
        /// <exception cref="TaskCanceledException">The request has been cancelled.</exception>
        public Task<AuthenticationSuccessResponseDto> Authenticate(string username, string password)
        {
            var req = new PasswordCredentialsGrantRequest(new PasswordCredentialsGrantRequestDto { ClientId = ClientId, Username = username, Password = password });
            return AuthRequest(req);
        }

        /// <summary>
        /// Authenticates a user issuing the OIDC Authorization code grant request.
        /// </summary>
        /// <param name="code">Authorization code which has been returned from the platform backend through calling the <c>/oauth/authorize</c> endpoint.</param>
        /// <param name="redirect_uri">Must be the exact same URL used to generate the authorization code.</param>
        /// <param name="code_verifier">URL-safe cryptographic random string used to generate the  authorization code</param>
        /// <returns>
        ///     A task that resolves into an instance of type <see cref="AuthenticationSuccessResponseDto"/> when successful.
        /// </returns>
        public Task<AuthenticationSuccessResponseDto> AuthenticateUsingCodeAuthorization(string code, string redirect_uri, string code_verifier)
        {
            var req = new AuthorizationCodeGrantRequest(new AuthorizationCodeGrantRequestDto { ClientId = ClientId, Code = code, RedirectUri = redirect_uri, CodeVerifier = code_verifier });
            return AuthRequest(req);
        }

        /// <summary>
        /// Clears the saved login and refresh token.
        /// </summary>
        public void Deauthenticate()
        {
            // Also removes the persisted refresh token and raises AuthenticationStatusChanged if a
            // login was present.
            LatestSuccessResponse = null;
        }

        /// <summary>
        /// Retrieves the current valid access token either from the cached refresh token or from the disk.
        /// </summary>
        /// <returns>The access_token.</returns>
        public async Task<string> GetAccessToken()
        {
            // The cached access token is returned without a network call while unexpired.
            // Otherwise a refresh request is made, which can throw the refresh errors.
            if (IsLatestSuccessResponseExpired() == false)
                return LatestSuccessResponse.AccessToken;
            return (await RefreshToken()).AccessToken;
        }

        /// <summary>
        /// Retrieves the userId from the specified accessToken or from the current login.
        /// </summary>
        /// <param name="access_token">The access_token to inspect. If not specified the cached access_token from the login is used.</param>
        /// <returns>The userId which is equal to the sub claim in the JWT token.</returns>
        public string GetUserId(string access_token = null)
        {
            // Null and empty both mean "use the current login". With no login this returns null
            // instead of throwing.
            if (string.IsNullOrEmpty(access_token))
            {
                if (LatestSuccessResponse == null)
                    return null;
                access_token = LatestSuccessResponse.AccessToken;
            }
            return GetTokenClaim<string>(access_token, "sub");
        }

        /// <summary>
        /// Retrieves a specific claim from the specified JWT token.
        /// </summary>
        /// <typeparam name="T">Type of the JWT claim (like string or DateTime).</typeparam>
        /// <param name="token">JWT token to extract the claim from.</param>
        /// <param name="claim">Claim keyname.</param>
        /// <returns>Value of the specific claim.</returns>
        public T GetTokenClaim<T>(string token, string claim)
        {
            // The JWT payload is the second dot-separated segment. It is base64url, so '-' and '_'
            // are mapped back to '+' and '/' before standard decoding. The token must contain at
            // least one '.'.
            String base64EncodedClaims = token.Split('.')[1].Replace('-', '+').Replace('_', '/');
            // Pad base64 string to correct length
            int missingPadding = (4 - base64EncodedClaims.Length % 4) % 4;
            // Base64url omits padding. A segment of length 10 gets (4 - 10 % 4) % 4 = 2 '=' added;
            // a length of 12 gets 0, because the outer % 4 turns 4 into 0.
            for (int i = 0; i < missingPadding; i++)
                base64EncodedClaims += "=";
            Byte[] claimsArray = Convert.FromBase64String(base64EncodedClaims);

            JObject claims = JsonConvert.DeserializeObject<JObject>(System.Text.Encoding.UTF8.GetString(claimsArray));
            // Value<T> converts the JSON value to T, for example a numeric "exp" read as long.
            return claims[claim].Value<T>();
        }

        /// <summary>
        /// Whether the latest token refresh request is still valid.
        /// </summary>
        /// <returns>True if the last refresh request's result is still valid, else false.</returns>
        public bool IsLatestSuccessResponseExpired()
        {
            // No login counts as expired, so GetAccessToken goes to a refresh in that case.
            if (LatestSuccessResponse == null) 
            { 
                return true;
            }
            // ExpiresIn is in seconds and the comparison is strict. With ExpiresIn 300, the token
            // counts as valid at exactly 300 s and expired at 300.5 s.
            if ((DateTime.UtcNow - _LatestSuccessTimeStamp).TotalSeconds > LatestSuccessResponse.ExpiresIn)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the generated authorization tokens, using the specified refresh_token.
        /// </summary>
        /// <returns>
        ///     A task that resolves into an instance of type <see cref="AuthenticationSuccessResponseDto"/> when successful.
        /// </returns>
        /// <exception cref="AuthenticationRefreshTokenExpiredError">When the provided refresh token is expired.</exception>
        /// <exception cref="AuthenticationRefreshTokenMissingError">When the refresh token is missing in case the token is expired.</exception>
        /// <exception cref="AuthenticationInvalidCredentialsError">When the provided refresh token is invalid or expired.</exception>
        /// <exception cref="AuthenticationClientNotAllowedError">When the client ID is not allowed for refresh token authentication.</exception>
        /// <exception cref="AuthenticationClientError">HTTP request to the authentication service failed due to client issues (most likely due to client configuration or rate limiting).</exception>
        /// <exception cref="AuthenticationServerError">A generic error has occurred on the Platform server side.</exception>
        /// <exception cref="AuthenticationError">Other authentication errors has occurred.</exception>
        /// <exception cref="UnirestException">The request content is missing or the passed response class type is invalid.</exception>
        /// <exception cref="HttpRequestException">The request has failed.</exception>
        /// <exception cref="TaskCanceledException">The request has been cancelled.</exception>
        public async Task<AuthenticationSuccessResponseDto> RefreshToken()
        {
            AuthenticationSuccessResponseDto response = null;
            bool refreshed = false;
            // The in-memory refresh token is tried only while the access token is still unexpired.
            // Otherwise the persisted token is used directly.
            if (!IsLatestSuccessResponseExpired() &&
                !string.IsNullOrEmpty(LatestSuccessResponse?.RefreshToken))
            {
                try
                {
                    // A failed refresh has already set LatestSuccessResponse to null, which also
                    // clears the persisted token before the fallback below reads it.
                    response = await RefreshToken(LatestSuccessResponse);
                    refreshed = true;
                }
                catch (AuthenticationRefreshTokenExpiredError)
                {
                    // fall back to the persisted refresh token
                }
                catch { throw; }
            }

            if (!refreshed)
            {
                var refreshToken = Environment.GetRefreshTokenFromRegistry(ClientId);
                if (string.IsNullOrEmpty(refreshToken))
                {
                    // Thrown without any HTTP call. AuthenticateViaPlatform catches this to start
                    // the browser login.
                    throw new AuthenticationRefreshTokenMissingError();
                }
                response = await RefreshToken(refreshToken);
            }

            return response;
        }

        /// <summary>
        /// Updates the generated authorization tokens, using the specified refresh_token.
        /// </summary>
        /// <param name="refresh_token"> The refresh token to retrieve a new authorization token.</param>
        /// <returns>
        ///     A task that resolves into an instance of type <see cref="AuthenticationSuccessResponseDto"/> when successful.
        /// </returns>
        /// <exception cref="AuthenticationRefreshTokenExpiredError">When the provided refresh token is expired.</exception>
        /// <exception cref="AuthenticationInvalidCredentialsError">When the provided refresh token is invalid or expired.</exception>
        /// <exception cref="AuthenticationClientNotAllowedError">When the client ID is not allowed for refresh token authentication.</exception>
        /// <exception cref="AuthenticationClientError">HTTP request to the authentication service failed due to client issues (most likely due to client configuration or rate limiting).</exception>
        /// <exception cref="AuthenticationServerError">A generic error has occurred on the Platform server side.</exception>
        /// <exception cref="AuthenticationError">Other authentication errors has occurred.</exception>
        /// <exception cref="UnirestException">The request content is missing or the passed response class type is invalid.</exception>
        /// <exception cref="HttpRequestException">The request has failed.</exception>
        /// <exception cref="TaskCanceledException">The request has been cancelled.</exception>
        public async Task<AuthenticationSuccessResponseDto> RefreshToken(string refresh_token)
        {
            // The request carries the resolved ClientId. A refresh token issued for another client
            // ID may be rejected by the backend.
            var req = new RefreshTokenGrantRequest(new RefreshTokenGrantRequestDto { ClientId = ClientId, RefreshToken = refresh_token });
            var response = await ApiRequest<RefreshTokenGrantRequestDto>(RequestUri, RequestType.POST, null, req);
            AuthenticationSuccessResponseDto success;
            try
            {
                await response.ThrowGenericClientAndServerErrors<AuthenticationClientError, AuthenticationServerError, AuthenticationErrorResponseDto>();
            }
            catch (AuthenticationClientError ace)
            {
                LatestSuccessResponse = null;
                var errorDescLower = ace.ErrorResponse.ErrorDescription.ToLowerInvariant();
                // A refresh token that hit a usage limit is treated the same as an expired one, so
                // AuthenticateViaPlatform will fall back to the browser.
                if (errorDescLower.Contains("expired") || errorDescLower.Contains("reached the maximum number"))
                {
                    throw new AuthenticationRefreshTokenExpiredError(ace.ErrorResponse, response.Response);
                }
                else if (errorDescLower.Contains("not allowed from this client") || errorDescLower.Contains("not supported for this client"))
                {
                    throw new AuthenticationClientNotAllowedError(ace.ErrorResponse, response.Response);
                }
                else if(errorDescLower == "invalid refresh_token")
                {
                    throw new AuthenticationInvalidCredentialsError(ace.ErrorResponse, response.Response);
                }
                throw;
            }
            catch
            {
                LatestSuccessResponse = null;
                throw;
            }
            success = await response.TryParseJson<AuthenticationSuccessResponseDto, AuthenticationError>(true);
            LatestSuccessResponse = success;
            return success;
        }

        /// <summary>
        /// Updates the generated authorization tokens, using the specified refresh_token.
        /// </summary>
        /// <param name="auth_response"> The refresh token to retrieve a new authorization token.</param>
        /// <returns>
        ///     A task that resolves into an instance of type <see cref="AuthenticationSuccessResponseDto"/> when successful.
        /// </returns>
        /// <exception cref="AuthenticationRefreshTokenExpiredError">When the provided refresh token is expired.</exception>
        /// <exception cref="AuthenticationInvalidCredentialsError">When the provided refresh token is invalid or expired.</exception>
        /// <exception cref="AuthenticationClientNotAllowedError">When the client ID is not allowed for refresh token authentication.</exception>
        /// <exception cref="AuthenticationClientError">HTTP request to the authentication service failed due to client issues (most likely due to client configuration or rate limiting).</exception>
        /// <exception cref="AuthenticationServerError">A generic error has occurred on the Platform server side.</exception>
        /// <exception cref="AuthenticationError">Other authentication errors has occurred.</exception>
        /// <exception cref="UnirestException">The request content is missing or the passed response class type is invalid.</exception>
        /// <exception cref="HttpRequestException">The request has failed.</exception>
        /// <exception cref="TaskCanceledException">The request has been cancelled.</exception>
        public Task<AuthenticationSuccessResponseDto> RefreshToken(AuthenticationSuccessResponseDto auth_response)
        {
            // auth_response must not be null. Only its RefreshToken is used.
            return RefreshToken(auth_response.RefreshToken);
        }

        /// <summary>
        /// Clears the persisted refresh token from the system registry if it exists.
        /// </summary>
        /// <returns>True if a refresh token was cleared, false if no refresh token was found.</returns>
        public bool ClearPersistedRefreshToken()
        {
            // Check if a refresh token exists before removing it
            if (string.IsNullOrEmpty(Environment.GetRefreshTokenFromRegistry(ClientId)))
            {
                return false; // No refresh token found
            }

            // Clear the persisted refresh token
            Environment.ClearRefreshTokenFromRegistry(ClientId);

            // Only the persisted token is removed. LatestSuccessResponse stays in memory, so
            // IsAuthenticated and the event are unaffected.
            return true;
        }

        /// <summary>
        /// Returns a free TCP port that can be used for local HTTP server binding.
        /// </summary>
        /// <returns>A free TCP port number assigned by the system.</returns>
        int FreeTcpPort()
        {
            // Port 0 asks the OS for an unused ephemeral port. The listener is stopped before
            // returning, so the port is only known to be free at that moment.
            TcpListener l = new(IPAddress.Any, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Authenticates the user via OAuth2 using the ElviDex platform UI.
        /// </summary>
        /// <returns>
        /// Authentication success response (see <see cref="AuthenticationSuccessResponseDto"/>) with access and refresh tokens.
        /// </returns>
        /// <exception cref="TimeoutException">
        /// Thrown if the user does not complete authentication within the default timeout.
        /// </exception>
        /// <exception cref="AuthenticationViaPlatformError">
        /// Thrown if the user cancels the flow or an error occurs during authentication.
        /// </exception>
        public Task<AuthenticationSuccessResponseDto> AuthenticateViaPlatform()
        {
            // Reuses any pending login and waits up to 90 seconds.
            return AuthenticateViaPlatform(false, 90);
        }

        /// <summary>
        /// Authenticates the user via OAuth2 using the ElviDex platform UI.
        /// Opens the login page in the system browser, listens for the OAuth redirect on a local HTTP server,
        /// and exchanges the authorization code for tokens.
        /// If the authentication fails, or a refresh token is not found, the user will be redirected to the login process to authenticate to the platform and get
        /// a new (fresh) access token. Furthermore, the refresh token will be persisted to the system registry.
        /// When authentication got once already requested and didn't succeed before, a new login process will be created only when <paramref name="cancel"/> is set to true EVERY time.
        /// </summary>
        /// <param name="cancel">
        /// If <c>true</c>, cancels the existing authentication listener and starts a new one.
        /// </param>
        /// <param name="timeoutSeconds">
        /// Timeout in seconds to wait for the user to complete authentication.
        /// </param>
        /// <returns>
        /// Authentication success response (see <see cref="AuthenticationSuccessResponseDto"/>) with access and refresh tokens.
        /// </returns>
        /// <exception cref="TimeoutException">
        /// Thrown if the user does not complete authentication within the specified timeout.
        /// </exception>
        /// <exception cref="AuthenticationViaPlatformError">
        /// Thrown if the user cancels the flow or an error occurs during authentication.
        /// </exception>
        public async Task<AuthenticationSuccessResponseDto> AuthenticateViaPlatform(bool cancel, int timeoutSeconds)
        {
            try
            {
                // A silent refresh is tried first. Only the three errors caught below lead to the
                // browser flow; server, network and other client errors propagate to the caller.
                return await RefreshToken();
            }
            catch (AuthenticationRefreshTokenMissingError)
            {
                return await BrowserProcessAuthentication(cancel, timeoutSeconds);
            }
            catch (AuthenticationRefreshTokenExpiredError)
            {
                return await BrowserProcessAuthentication(cancel, timeoutSeconds);
            }
            catch (AuthenticationInvalidCredentialsError)
            {
                return await BrowserProcessAuthentication(cancel, timeoutSeconds);
            }
        }

        /// <summary>
        /// Both fields are static, so they are shared by every AuthenticationClient in the process.
        /// Only one browser login runs at a time, and a second instance calling without cancel
        /// awaits the first one's result, even if its client ID differs.
        /// </summary>
        static LocalHttpAuthListener LocalHttpAuthListener;
        static TaskCompletionSource<AuthenticationSuccessResponseDto> PlatformAuthResponseTcs;

        private async Task<AuthenticationSuccessResponseDto> BrowserProcessAuthentication(bool cancel = false, int timeoutSeconds = 60)
        {
            // The reset happens only when a listener exists. With cancel false and a pending
            // login, the existing task is awaited and no new browser window opens.
            if (cancel)
            {
                // cancel existing
                if (LocalHttpAuthListener != null)
                {
                    LocalHttpAuthListener.Cancel();
                    LocalHttpAuthListener = null;
                    PlatformAuthResponseTcs = null;
                }
            }
            else
            {
                // already waiting for login
                if (PlatformAuthResponseTcs != null)
                    return await PlatformAuthResponseTcs.Task;
            }

            // Create OAuth 2.0 state with secure random values
            var oauthState = new OAuthState(this.Environment, this.ClientId, FreeTcpPort());

            // Open default browser
            Process.Start(new ProcessStartInfo(oauthState.AuthUri) { UseShellExecute = true, CreateNoWindow = true });

            // Start local HTTP listener for redirect
            PlatformAuthResponseTcs = new();
            // Captured locally so the callbacks complete this attempt's task, even if a later call
            // with cancel replaces the static field.
            var tcs = PlatformAuthResponseTcs;

            try
            {
                // The listener is assigned to the static field so a later call with cancel can
                // stop it. The using statement disposes it once ListenAsync returns.
                using (LocalHttpAuthListener = new LocalHttpAuthListener(oauthState.RedirectUri,
                     TimeSpan.FromSeconds(timeoutSeconds),
                     cancelCallback: () => { tcs.TrySetCanceled(); },
                     errorCallback: (ex) => { tcs.TrySetException(ex); }
                     ))
                {
                    await LocalHttpAuthListener.ListenAsync(async context =>
                    {
                        var query = context.Request.QueryString;
                        string error = query["error"];
                        string error_desc = query["error_description"] ?? "";
                        string state = query["state"];
                        // An error parameter takes precedence over state. A request carrying
                        // neither leaves the task untouched.
                        if (error != null)
                        {
                            // error
                            context.OutputHtmlContent($"<h1>{HttpUtility.HtmlEncode(error)}</h1><h2>{HttpUtility.HtmlEncode(error_desc)}</h2>");
                            tcs.TrySetException(new AuthenticationViaPlatformError(error, error_desc));
                            return;
                        }
                        else if (state != null)
                        {
                            // check state
                            if (state != oauthState.State)
                            {
                                // These messages are constants, so they are written to the page
                                // without HTML encoding.
                                error = "Invalid 'state' parameter.";
                                error_desc = "Invalid 'state' parameter provided.";
                                context.OutputHtmlContent($"<h1>{error}</h1><h2>{error_desc}</h2>");
                                tcs.TrySetException(new AuthenticationViaPlatformError(error, error_desc));
                                return;
                            }

                            var code = query["code"];

                            // continue with auth by exchanging authorization code through a HTTP request
                            try
                            {
                                // The code exchange goes through AuthRequest, so on success
                                // LatestSuccessResponse is set and the refresh token persisted
                                // before the browser page is written.
                                var response = await AuthenticateUsingCodeAuthorization(code, oauthState.RedirectUri, oauthState.SecretCodeVerifier);
                                context.OutputHtmlContent("<h1>Success</h1><h2>Please return to the ElviDex client application. You may close this browser window.</h2>");
                                // TrySet calls let the first outcome win. A later redirect, error
                                // or cancel callback on an already completed task is ignored.
                                tcs.TrySetResult(response);
                            }
                            catch (AuthenticationClientError ace)
                            {
                                // Also catches the InvalidCredentials and ClientNotAllowed
                                // subclasses thrown by AuthRequest.
                                error = ace.ErrorResponse.Error;
                                error_desc = ace.ErrorResponse.ErrorDescription;
                                context.OutputHtmlContent($"<h1>{HttpUtility.HtmlEncode(error)}</h1><h2>{HttpUtility.HtmlEncode(error_desc)}</h2>");
                                tcs.TrySetException(new AuthenticationViaPlatformError(error, error_desc));
                            }
                            catch (Exception ex)
                            {
                                context.OutputHtmlContent($"<h1>Generic error</h1><h2>{HttpUtility.HtmlEncode(ex.Message)}</h2>");
                                tcs.TrySetException(new AuthenticationViaPlatformError(ex.Message));
                            }
                                return;
                        }
                    });
                }
            }
            catch(Exception ex)
            {
                // Failures while creating or running the listener become the task's exception
                // instead of being thrown directly, so earlier waiters on the same task see them
                // too.
                tcs.TrySetException(ex);
            }

            // The statics are reset only if no newer attempt has replaced them in the meantime.
            if (PlatformAuthResponseTcs == tcs)
            {
                PlatformAuthResponseTcs= null;
                LocalHttpAuthListener = null;
            }

            return await tcs.Task;
        }

        /// <summary>
        /// Whether a refresh token is available, either from the latest login or persisted in the registry.
        /// </summary>
        public bool HasRefreshToken
        {
            // The in-memory token is checked first, so the registry is read only when it is
            // missing.
            get { return !string.IsNullOrEmpty(LatestSuccessResponse?.RefreshToken) || HasPersistedRefreshToken; }
        }

        /// <summary>
        /// Whether a refresh token is persisted in the registry.
        /// </summary>
        public bool HasPersistedRefreshToken
        {
            get { return !string.IsNullOrEmpty(Environment.GetRefreshTokenFromRegistry(ClientId)); }
        }

        /// <summary>
        /// Represents the OAuth 2.0 state generated for the authentication request.
        /// Contains secure random values used to prevent CSRF and code injection attacks.
        /// </summary>
        private class OAuthState
        {
            /// <summary>Template for building the OAuth authorization URI.</summary>
            private const string AuthUriTemplate = "{0}?state={1}&response_type=code&client_id={2}&code_challenge={3}&code_challenge_method=S256&redirect_uri={4}";

            /// <summary>The OAuth authorization endpoint.</summary>
            String AuthEndpoint;

            /// <summary>The client ID used in the request.</summary>
            String ClientId;

            /// <summary>Unix timestamp when the state was generated.</summary>
            long UnixTimestamp;

            /// <summary>Encoded SHA-256 hash of the code verifier.</summary>
            String CodeChallenge;

            /// <summary>
            /// Generates a new OAuth 2.0 state with secure random values.
            /// </summary>
            /// <param name="env">The authentication client environment.</param>
            /// <param name="client_id">The OAuth client ID.</param>
            /// <param name="localPort">The local port to be used to bind HTTP server for OAuth callback.</param>
            internal OAuthState(IAuthenticationClientEnvironment env, string client_id, int localPort)
            {
                // The verifier is created first because both State and CodeChallenge are derived
                // from it. The verifier itself is never put in the authorize URI.
                SecretCodeVerifier = SDKUtil.CreateCryptoSafeRandomString();
                AuthEndpoint = env.Endpoint + "/oauth/authorize";
                ClientId = client_id;
                UnixTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
                // State is a SHA-256 of verifier, endpoint, client ID and timestamp joined by ':'.
                // It changes with every attempt and is compared verbatim when the redirect
                // arrives.
                State = SDKUtil.ComputeSHA256($"{SecretCodeVerifier}:{AuthEndpoint}:{ClientId}:{UnixTimestamp}");
                // UrlEncode escapes '+', '/' and '=' that Base64 output can contain, so the
                // challenge survives as a query parameter. Hashing with SHA-256 matches
                // code_challenge_method=S256 in the template.
                CodeChallenge = HttpUtility.UrlEncode(SDKUtil.Base64Encode(SDKUtil.ComputeSHA256(SecretCodeVerifier)));
                LocalPort = localPort;
                // Loopback address with a trailing slash. The same string must be sent again in
                // the code exchange, since the grant requires the exact redirect URI.
                RedirectUri = $"http://127.0.0.1:{LocalPort}/";
                // The redirect URI is URL-encoded because it contains ':' and '/' and is embedded
                // as a query value.
                AuthUri = String.Format(AuthUriTemplate, AuthEndpoint, State, ClientId, CodeChallenge, HttpUtility.UrlEncode(RedirectUri));
            }

            /// <summary>
            /// Secret random URL-safe cryptographic random string used for PKCE code verification.
            /// </summary>
            public string SecretCodeVerifier { get; }

            /// <summary>
            /// An ephemeral random state representing state generated by this client when initiating the OAuth 2.0 authorization request.
            /// </summary>
            public string State { get; }

            /// <summary>
            /// The local port to be used to bind HTTP server for OAuth callback.
            /// </summary>
            public int LocalPort { get; }

            /// <summary>
            /// The redirect URI used for the OAuth callback.
            /// </summary>
            public string RedirectUri { get; }

            /// <summary>
            /// The full authorization URI generated for redirecting the user to this platform for authentication.
            /// </summary>
            public string AuthUri { get; }
        }
    }
}
