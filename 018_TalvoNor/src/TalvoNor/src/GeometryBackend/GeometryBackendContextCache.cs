/*
 * Caches geometry backend session contexts by model id, owner-scope flag and scope set, and
 * creates missing ones through the SDK's geometry backend client. One lock guards the dictionary.
 * GetContextAsync looks up the key, awaits creation outside the lock, then checks again so
 * concurrent callers end up sharing one context. Flush disposes and removes every cached context,
 * and SetSDK flushes and subscribes to authentication status changes so they also flush the cache.
 */
using System;
using System.Collections.Generic;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    public class GeometryBackendContextCache : IGeometryBackendContextCache
    {
        /// <summary>
        /// Used when callers pass no scopes, so a null argument and an explicit GroupView-only list
        /// produce equal keys.
        /// </summary>
        private static ModelTokenScopeEnum[] defaultScopes = new ModelTokenScopeEnum[] { ModelTokenScopeEnum.GroupView };

        private ITalvoNor? sdk;
        /// <summary>
        /// The CacheKey instance is the dictionary's comparer, so lookups use its Equals and
        /// GetHashCode rather than default struct equality.
        /// </summary>
        private Dictionary<CacheKey, IGeometryBackendContext> contextMap = new(new CacheKey());
        private readonly object contextLock = new();

        public GeometryBackendContextCache(ITalvoNor? sdk)
        {
            SetSDK(sdk);
        }

        public void Flush()
        {
            lock (contextLock)
            {
                var contexts = contextMap.Values;
                foreach (IGeometryBackendContext context in contexts)
                {
                    // Contexts handed out earlier are disposed here too, not just dropped from the
                    // map.
                    context.Dispose();
                }
                contextMap.Clear();
            }
        }

        public void SetSDK(ITalvoNor? sdk)
        {
            if (sdk != null)
            {
                sdk.AuthenticationClient.AuthenticationStatusChanged -= (s, e) => Flush();
            }
            // Flushing before the swap keeps contexts obtained through the previous SDK from being
            // reused.
            Flush();
            this.sdk = sdk;
            if (sdk != null)
            {
                sdk.AuthenticationClient.AuthenticationStatusChanged += (object? s, AuthStatusChangedEventArgs e) =>
                {
                    Flush();
                };
            }
        }

        public async Task<IGeometryBackendContext> GetContextAsync(string platformModelId, bool tryGetOwnerScope, IEnumerable<ModelTokenScopeEnum>? scopes = null)
        {
            var scopesToResolve = scopes ?? defaultScopes;
            CacheKey key = CacheKey.Create(platformModelId, tryGetOwnerScope, scopesToResolve);
            IGeometryBackendContext? cached;
            // An await cannot run inside a lock, so the lookup and the insert are two separate
            // locked sections.
            lock (contextLock)
            {
                if (contextMap.TryGetValue(key, out cached))
                    return cached;
            }
            var created = await sdk!.GeometryBackendClient.GetSessionContext(platformModelId, sdk.PlatformClient, scopes ?? defaultScopes, tryGetOwnerScope);
            lock (contextLock)
            {
                // Another caller may have stored a context for this key during the await; the new
                // one is then disposed and the stored one returned, leaving one live context per
                // key.
                if (contextMap.TryGetValue(key, out cached))
                {
                    created.Dispose();
                    return cached;
                }
                contextMap[key] = created;
                return created;
            }
        }

        internal struct CacheKey : IEqualityComparer<CacheKey>
        {
            private readonly bool OwnerScope;
            private readonly IEnumerable<ModelTokenScopeEnum> Scopes;
            private readonly string ModelId;

            public CacheKey(string modelId, bool ownerScope, IEnumerable<ModelTokenScopeEnum> scopes)
            {
                ModelId = modelId;
                OwnerScope = ownerScope;
                Scopes = scopes;
            }

            public static CacheKey Create(string parameterId, bool ownerScope, IEnumerable<ModelTokenScopeEnum> scopes)
            {
                return new CacheKey(parameterId, ownerScope, scopes);
            }

            public bool Equals(CacheKey x, CacheKey y)
            {
                // Scopes are compared by two-way containment, so order and duplicates are ignored:
                // {GroupView, GroupView} equals {GroupView}.
                return x.ModelId == y.ModelId && x.OwnerScope == y.OwnerScope && x.Scopes.All(s => y.Scopes.Contains(s)) && y.Scopes.All(s => x.Scopes.Contains(s));
            }

            public int GetHashCode(CacheKey obj)
            {
                int hash = 17;
                foreach (var scope in obj.Scopes)
                {
                    hash = hash * 23 + scope.GetHashCode();
                }
                return hash * 23 + obj.ModelId.GetHashCode() ^ obj.OwnerScope.GetHashCode();
            }
        }
    }
}
