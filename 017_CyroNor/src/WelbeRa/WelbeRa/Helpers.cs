/*
 * Provides a helper that blocks on async delegates, and a service that caches geometry backend
 * contexts per model id and owner-scope flag. AsyncHelper starts the delegate on the thread pool
 * through a shared TaskFactory, unwraps the inner task and waits for its result. The context
 * service fetches a context from the SDK on a cache miss and stores it. Every cached context is
 * disposed and dropped when the SDK is swapped or its authentication status changes. One lock
 * guards the map, but it is never held across the SDK call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using CyroNor.Service.Interfaces;

namespace CyroNor
{
    internal static class AsyncHelper
    {
        /// <summary>
        /// Targets TaskScheduler.Default, so the delegate runs on the thread pool, and its awaits
        /// do not resume on the caller's synchronization context.
        /// </summary>
        private static readonly TaskFactory _myTaskFactory = new TaskFactory(CancellationToken.None,
            TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);

        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            // StartNew yields a Task of Task, and Unwrap gives the inner task.
            // GetAwaiter().GetResult() then rethrows its original exception rather than an
            // AggregateException.
            return _myTaskFactory
                .StartNew(func)
                .Unwrap()
                .GetAwaiter()
                .GetResult();
        }

        public static void RunSync(Func<Task> func)
        {
            _myTaskFactory
                .StartNew(func)
                .Unwrap()
                .GetAwaiter()
                .GetResult();
        }
    }


    namespace Service.Interfaces
    {
        public interface IGeometryBackendContextService
        {
            Task<IGeometryBackendContext> GetContextAsync(string platformModelId, bool tryGetOwnerScope);

            void Flush();
            void SetSDK(ElviDex.SDK.ITalvoNor sdk);
        }
    }

    namespace Service
    {
        public class GeometryBackendContextServiceSingleton : Interfaces.IGeometryBackendContextService
        {
            private ElviDex.SDK.ITalvoNor sdk;
            /// <summary>
            /// Holds the cache key: the same model id with a different owner-scope flag is a
            /// separate entry.
            /// </summary>
            private struct CacheKey : System.Collections.Generic.IEqualityComparer<CacheKey>
            {
                public bool OwnerScope;
                public string ModelId;

                public CacheKey(string modelId, bool ownerScope)
                {
                    ModelId = modelId;
                    OwnerScope = ownerScope;
                }

                public static CacheKey Create(string parameterId, bool ownerScope)
                {
                    return new CacheKey(parameterId, ownerScope);
                }

                public bool Equals(CacheKey x, CacheKey y)
                {
                    return x.ModelId == y.ModelId && x.OwnerScope == y.OwnerScope;
                }

                public int GetHashCode(CacheKey obj)
                {
                    // A null model id hashes as 0, so it still combines with the flag's hash.
                    return (obj.ModelId?.GetHashCode() ?? 0) ^ obj.OwnerScope.GetHashCode();
                }
            }

            private System.Collections.Generic.Dictionary<CacheKey, IGeometryBackendContext> contextMap = new System.Collections.Generic.Dictionary<CacheKey, IGeometryBackendContext>();
            private readonly object contextLock = new object();

            public GeometryBackendContextServiceSingleton(ElviDex.SDK.ITalvoNor sdk)
            {
                SetSDK(sdk);
            }

            public void Flush()
            {
                lock (this.contextLock)
                {
                    // Disposes each cached context before clearing, so no removed entry stays
                    // undisposed.
                    foreach (var context in contextMap.Values)
                    {
                        context.Dispose();
                    }

                    contextMap.Clear();
                }
            }

            private void OnAuthenticationStatusChanged(object s, EventArgs e)
            {
                this.Flush();
            }

            public void SetSDK(ElviDex.SDK.ITalvoNor sdk)
            {
                // Detaches from the previous SDK first, so its later authentication events no
                // longer flush this cache.
                if (this.sdk !=null)
                {
                    this.sdk.AuthenticationClient.AuthenticationStatusChanged -= OnAuthenticationStatusChanged;
                }
                // Disposes contexts obtained through the previous SDK before the new one is
                // stored. The sdk argument must not be null, since the next lines dereference it.
                this.Flush();
                this.sdk = sdk;
                this.sdk.AuthenticationClient.AuthenticationStatusChanged += OnAuthenticationStatusChanged;
            }

            public async Task<IGeometryBackendContext> GetContextAsync(string platformModelId, bool tryGetOwnerScope)
            {
                var key = CacheKey.Create(platformModelId,tryGetOwnerScope);

                IGeometryBackendContext cached;
                lock (this.contextLock)
                {
                    if (this.contextMap.TryGetValue(key, out cached))
                    {
                        return cached;
                    }
                }

                // Runs outside the lock, because a lock cannot span an await. Two callers that
                // miss on the same key may therefore both request a context.
                var created = await this.sdk.GeometryBackendClient.GetSessionContext(platformModelId,
                        this.sdk.PlatformClient, new[] { ModelTokenScopeEnum.GroupView },
                        tryGetOwnerScope);

                lock (this.contextLock)
                {
                    // Rechecks after the await. If another caller stored a context for this key
                    // meanwhile, the new one is disposed and the stored one is returned. For
                    // example, with callers A and B, if A stores first, B disposes its own context
                    // and returns A's.
                    if (this.contextMap.TryGetValue(key, out cached))
                    {
                        created.Dispose();
                        return cached;
                    }

                    contextMap[key] = created;
                    return created;
                }
            }
        }
    }
}
