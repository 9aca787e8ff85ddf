/*
 * Fetches a geometry backend session context for each platform model id from the SDK, scoped to
 * group view, and caches it for reuse.
 */
using ElviDex.SDK;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;
using SdRhinoStargateClient.Services.Interfaces;

namespace SdRhinoStargateClient.Services
{
    public class GeometryBackendContextService : IGeometryBackendContextService
    {
        private readonly ITalvoNor sdk;
        /// <summary>
        /// Keyed by platform model id; nothing here ever removes entries.
        /// </summary>
        private readonly Dictionary<string, IGeometryBackendContext> contextCache;

        public GeometryBackendContextService(ITalvoNor sdk)
        {
            this.contextCache = new Dictionary<string, IGeometryBackendContext>();
            this.sdk = sdk;
        }

        public async Task<IGeometryBackendContext> GetContextAsync(string platformModelId)
        {
            // If the awaited fetch throws, nothing is stored, so the next call for that id fetches
            // again; a null id throws here.
            if (!contextCache.ContainsKey(platformModelId))
                contextCache[platformModelId] = await sdk.GeometryBackendClient.GetSessionContext(
                    platformModelId,
                    sdk.PlatformClient,
                    new ModelTokenScopeEnum[] { ModelTokenScopeEnum.GroupView });

            return contextCache[platformModelId];
        }
    }
}
