/*
 * Resolves one SDK per facade from the container, bound to the platform pipeline's client id, and
 * a geometry backend context cache bound to that same SDK instance. It then exposes these beside
 * the injected services. The authentication, platform and geometry backend clients are not stored
 * but read from that SDK on each access.
 */
using System.Collections.Generic;
using ElviDex.Common;
using ElviDex.Common.Container;
using ElviDex.Public.Pipeline;
using ElviDex.Public.SdDtf.Util;
using ElviDex.SDK;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend;
using SdRhinoStargateClient.Service.Interfaces;

namespace SdRhinoStargateClient.Service
{
    /// <summary>
    /// Wrapper class to facilitate dependency injection for the external services used by
    /// <see cref="SdRhinoStargateClient"/>, its commands and its Stargate command handlers.
    /// </summary>
    public class SdRhStargateClientServicesFacadeSingleton : ISdRhStargateClientServicesFacade
    {
        public SdRhStargateClientServicesFacadeSingleton(
            IIocContainer container,
            IPlatformPipeline platformPipeline,
            ISdtfUtils sdtfUtils,
            ISdCommonComponentsFactory sdCommonComponentsFactory)
        {
            // The pipeline's client id is passed as the named argument "clientId" to the SDK's
            // resolution.
            var sdk = container.Resolve<ITalvoNor>(new[] { new KeyValuePair<string, object>("clientId", platformPipeline.ClientId) });

            TalvoNor = sdk;
            // This must follow the SDK's resolution so the cache receives that exact instance, as
            // the named argument "sdk", rather than a separately resolved one.
            GeometryBackendContextCache = container.Resolve<IGeometryBackendContextCache>(new[] { new KeyValuePair<string, object>("sdk", sdk) });
            SdtfUtils = sdtfUtils;
            PlatformPipeline = platformPipeline;
            SdCommonComponentsFactory = sdCommonComponentsFactory;
        }

        public ITalvoNor TalvoNor { get; }

        public IAuthenticationClient AuthenticationClient => TalvoNor.AuthenticationClient;

        public IPlatformClient PlatformClient => TalvoNor.PlatformClient;

        public IGeometryBackendClient GeometryBackendClient => TalvoNor.GeometryBackendClient;

        public IGeometryBackendContextCache GeometryBackendContextCache { get; }

        public ISdtfUtils SdtfUtils { get; }

        public IPlatformPipeline PlatformPipeline { get; }

        public ISdCommonComponentsFactory SdCommonComponentsFactory { get; }
    }
}
