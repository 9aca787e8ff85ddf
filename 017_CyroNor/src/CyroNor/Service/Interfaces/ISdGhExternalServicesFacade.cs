/*
 * Gathers the SDK clients, their environment and the shared-library helpers (parameters, casting,
 * baking, trees, sdTF reading and conversion, the asset pool, mapping, async work) as read-only
 * properties. The interface holds no logic, so which instances come back is decided by the
 * implementing class.
 */
using ElviDex.Common.Mapper;
using ElviDex.Common.Threading;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Interfaces.Grasshopper.Utilities;
using ElviDex.Public.Model.ParameterValueParsing;
using ElviDex.Public.Pool;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Util;
using ElviDex.SDK;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.Util;

namespace CyroNor.Service.Interfaces
{
    /// <summary>
    /// The external services (the SDK and the shared libraries) the plug-in's components and services use.
    /// </summary>
    public interface ISdGhExternalServicesFacade
    {
        ITalvoNor TalvoNor { get; }
        IAuthenticationClient AuthenticationClient { get; }
        IPlatformClient PlatformClient { get; }
        IGeometryBackendClient GeometryBackendClient { get; }

        ISdkEnvironment SdkEnvironment { get; }
        /// <summary>
        /// CyroNorContainer also offers this interface, and those of SdGhParamUtilsExt and
        /// SdtfUtils, as static properties that resolve from the container on each read.
        /// </summary>
        IGeometryBackendUtil GeometryBackendUtil { get; }
        IGeometryBackendContextCache GeometryBackendContextCache { get; }
        ISdGhParamUtilsExt SdGhParamUtilsExt { get; }
        ISdGhInputUtil SdGhInputUtil { get; }
        IGhCasting GhCasting { get; }
        IGhBaking GhBaking { get; }
        ISdGhTreeUtils SdGhTreeUtils { get; }
        /// <summary>
        /// The property name spells Sdtf where the type spells SdDtf; CyroNorContainer exposes the
        /// same interface as GhStructureToSdDtfAssetConverter.
        /// </summary>
        IGhStructureToSdDtfAssetConverter GhStructureToSdtfAssetConverter { get; }
        ISdDtfReader SdDtfReader { get; }
        ISdtfUtils SdtfUtils { get; }
        IStoredAssetPoolPublic StoredAssetPoolPublic { get; }
        IParameterSdtfArgumentParser ParameterSdtfArgumentParser { get; }
        ISdMapper SdMapper { get; }
        IAsyncHelper AsyncHelper { get; }
    }
}
