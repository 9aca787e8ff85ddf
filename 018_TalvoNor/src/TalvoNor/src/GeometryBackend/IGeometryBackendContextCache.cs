using System.Collections.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Keeps one geometry backend session context per model and token scopes (see <see cref="GeometryBackendContextCache"/>).
    /// </summary>
    public interface IGeometryBackendContextCache
    {
        /// <summary>
        /// Closes and forgets all cached contexts.
        /// </summary>
        void Flush();

        /// <summary>
        /// The cached session context of the platform model, created on first use.
        /// </summary>
        Task<IGeometryBackendContext> GetContextAsync(string platformModelId, bool tryGetOwnerScope = false, IEnumerable<ModelTokenScopeEnum>? scopes = null);
    }
}
