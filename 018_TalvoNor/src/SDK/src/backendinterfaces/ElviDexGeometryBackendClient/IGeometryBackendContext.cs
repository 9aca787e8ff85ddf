/*
 * Bundles the clients, access token, ticket, both model ids, request settings, model data and
 * session of one geometry backend model. It is passed into client calls as the target. Being
 * IDisposable, its owner must dispose it.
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
    /// <summary>
    /// A model (and session) on the geometry backend, with the token to access it (see <see cref="GeometryBackendContext"/>).
    /// </summary>
    public interface IGeometryBackendContext : IDisposable
    {
        IPlatformClient PlatformClient { get; }
        /// <summary>
        /// GeometryBackendSdtfUtilSingleton uploads through this client and passes the context
        /// itself back in as the call's target.
        /// </summary>
        IGeometryBackendClient GeometryBackendClient { get; }

        string Token { get; }

        string Ticket { get; }

        string PlatformModelId { get; }

        string GeometryBackendModelId { get; }

        IEnumerable<TokenScopeEnum> Scopes { get; }

        string BaseRequestUri { get; }
        HttpHeadersType DefaultRequestHeaders { get; }

        string BaseRequestUriV1 { get; }

        GeometryBackendResultDto ModelData { get; }

        ModelPublicDto PlatformModelData { get; }

        string SessionId { get; }

        Task<bool> RefreshSession();

        Task<bool> RefreshToken();
    }
}
