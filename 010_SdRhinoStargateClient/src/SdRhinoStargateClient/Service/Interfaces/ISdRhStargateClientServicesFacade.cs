using ElviDex.Common;
using ElviDex.Public.Pipeline;
using ElviDex.Public.SdDtf.Util;
using ElviDex.SDK;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend;

namespace SdRhinoStargateClient.Service.Interfaces
{
    /// <summary>
    /// The external services the Stargate plug-in and its command handlers use, resolved once.
    /// </summary>
    public interface ISdRhStargateClientServicesFacade
    {
        /// <summary>The SDK, for the client id of the Rhino platform pipeline.</summary>
        ITalvoNor TalvoNor { get; }

        IAuthenticationClient AuthenticationClient { get; }

        IPlatformClient PlatformClient { get; }

        IGeometryBackendClient GeometryBackendClient { get; }

        /// <summary>One geometry backend session per model.</summary>
        IGeometryBackendContextCache GeometryBackendContextCache { get; }

        ISdtfUtils SdtfUtils { get; }

        /// <summary>The pipeline that bakes into the Rhino document.</summary>
        IPlatformPipeline PlatformPipeline { get; }

        ISdCommonComponentsFactory SdCommonComponentsFactory { get; }
    }
}
