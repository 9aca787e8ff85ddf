/*
 * Holds the state of one session with a geometry backend model: the two clients, access token,
 * ids, scopes, base URI and the latest backend result. The constructor takes the session id from
 * the result DTO, so a null result throws there. RefreshSession and RefreshToken replace the
 * mutable state in place, handing this context to the backend client or asking a token source.
 * Dispose closes the session once through the backend client and clears the id, so later calls do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    public class GeometryBackendContext : IGeometryBackendContext, IDisposable
    {
        public GeometryBackendContext(
            IPlatformClient platformClient,
            IGeometryBackendClient geometryBackendClient,
            string token,
            string ticket,
            string platformModelId,
            string geometryBackendModelId,
            IEnumerable<TokenScopeEnum> scopes,
            string baseRequestUri,
            GeometryBackendResultDto resultDto,
            HttpHeadersType defaultRequestHeaders,
            IGeometryBackendTokenGenerator tokenCreator = null,
            ModelPublicDto modelDto = null)
        {
            PlatformClient = platformClient;
            GeometryBackendClient = geometryBackendClient;
            TokenGenerator = tokenCreator;
            Token = token;
            Ticket = ticket;
            PlatformModelId = platformModelId;
            GeometryBackendModelId = geometryBackendModelId;
            Scopes = scopes;
            BaseRequestUri = baseRequestUri;
            ModelData = resultDto;
            PlatformModelData = modelDto;
            DefaultRequestHeaders = defaultRequestHeaders;
            // The session id is read from the result at construction; RefreshSession later
            // replaces both together.
            SessionId = resultDto.SessionId;
        }
        
        #region Public Properties
        public IPlatformClient PlatformClient { get; }
        public IGeometryBackendClient GeometryBackendClient { get; }
        public IGeometryBackendTokenGenerator TokenGenerator { get; }

        public string Token { get; private set; }

        public string Ticket { get; }

        public string PlatformModelId { get; }

        public string GeometryBackendModelId { get; }

        public IEnumerable<TokenScopeEnum> Scopes { get; }

        public string BaseRequestUri { get; }
        public HttpHeadersType DefaultRequestHeaders { get; }

        /// <summary>
        /// Strips the v2 API suffix for calls to the older API, e.g. "base/api/v2" becomes "base";
        /// any other value, or null, is returned unchanged.
        /// </summary>
        public string BaseRequestUriV1 => BaseRequestUri != null && BaseRequestUri.EndsWith("/api/v2") ? BaseRequestUri.Replace("/api/v2", "") : BaseRequestUri;

        public GeometryBackendResultDto ModelData { get; private set; }

        public ModelPublicDto PlatformModelData { get; private set; }

        public string SessionId { get; private set; }

        #endregion

        /// <summary>
        /// Closes this session
        /// </summary>
        public void Dispose()
        {
            if (string.IsNullOrEmpty(SessionId) == false)
            {
                // The client gets this context while SessionId is still set; the id is cleared
                // only afterwards.
                GeometryBackendClient.CloseSessionContext(this);
                SessionId = null;
            }
        }

        /// <summary>
        /// Refreshes the session. Use this if, because of some operation like parameter
        /// update or output computation, the old session has been replaced by a new one.
        /// </summary>
        public async Task<bool> RefreshSession()
        {
            // The context hands itself to the client, so the request uses the current session and
            // token.
            var res = await GeometryBackendClient.RefreshSession(this);
            string newSessionId = GeometryBackendClient.GetSessionId(res);
            // If no session id can be read from the response, the old ModelData and SessionId stay
            // as they were.
            if (newSessionId != null)
            {
                ModelData = res;
                SessionId = newSessionId;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Refreshes the geometry backend token. Use this if it's about to expire.
        /// </summary>
        public async Task<bool> RefreshToken()
        {
            // A token generator takes precedence over the platform. Without one, both a platform
            // client and a platform model id are needed. Otherwise false is returned and Token is
            // unchanged.
            if (TokenGenerator != null)
            {
                Token = await TokenGenerator.CreateToken(GeometryBackendModelId, Scopes);
                return true;
            }
            if (PlatformClient != null && PlatformModelId != null)
            {
                // Scopes are converted to the platform's form before the token request.
                var res = await PlatformClient.TokenApi.Create(PlatformModelId, GeometryBackendClient.ConvertScopes(Scopes), null);
                Token = res.Data.AccessToken;
                return true;
            }
            return false;
        }
    }
}
