#nullable enable

using ElviDex.Common.Container;
using ElviDex.Common.Mapper;
using ElviDex.Common.Threading;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Interfaces.Grasshopper.Utilities;
using ElviDex.Public.Model.ParameterValueParsing;
using ElviDex.Public.Pipeline;
using ElviDex.Public.Pool;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Util;
using ElviDex.SDK;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.Util;
using CyroNor.Service.Interfaces;
using Environment = System.Environment;

namespace CyroNor.Service
{
    /// <summary>
    /// Wrapper class to facilitate dependency injection for external services which will be used by
    /// <see cref="Plugin"/> and all its Grasshopper components.
    /// </summary>
    public class SdGhExternalServicesFacadeSingleton : ISdGhExternalServicesFacade
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SdGhExternalServicesFacadeSingleton"/> class.
        /// </summary>
        /// <param name="container">Dependency injection container from which to resolve service instances.</param>
        /// <param name="platformPipeline">A <see cref="IPlatformPipeline"/> instance.</param>
        /// <param name="sdkEnvironment">A <see cref="ISdkEnvironment"/> instance.</param>
        /// <param name="geometryBackendUtil">A <see cref="IGeometryBackendUtil"/> instance.</param>
        /// <param name="sdGhParamUtils">A <see cref="ISdGhParamUtilsExt"/> instance.</param>
        /// <param name="sdGhInputUtil">A <see cref="ISdGhInputUtil"/> instance.</param>
        /// <param name="ghCasting">A <see cref="IGhCasting"/> instance.</param>
        /// <param name="ghBaking">A <see cref="IGhBaking"/> instance.</param>
        /// <param name="sdGhTreeUtils">A <see cref="ISdGhTreeUtils"/> instance.</param>
        /// <param name="ghStructureToSdtfAssetConverter">A <see cref="IGhStructureToSdDtfAssetConverter"/> instance.</param>
        /// <param name="sdDtfReader">A <see cref="ISdDtfReader"/> instance.</param>
        /// <param name="sdtfUtils">A <see cref="ISdtfUtils"/> instance.</param>
        /// <param name="storedAssetPoolPublic">A <see cref="IStoredAssetPoolPublic"/> instance.</param>
        /// <param name="parameterSdtfArgumentParser">A <see cref="IParameterSdtfArgumentParser"/> instance.</param>
        /// <param name="sdMapper">A <see cref="ISdMapper"/> instance.</param>
        /// <param name="asyncHelper">A <see cref="IAsyncHelper"/> instance.</param>
        public SdGhExternalServicesFacadeSingleton(
            IIocContainer container,
            IPlatformPipeline platformPipeline,
            ISdkEnvironment sdkEnvironment,
            IGeometryBackendUtil geometryBackendUtil,
            ISdGhParamUtilsExt sdGhParamUtils,
            ISdGhInputUtil sdGhInputUtil,
            IGhCasting ghCasting,
            IGhBaking ghBaking,
            ISdGhTreeUtils sdGhTreeUtils,
            IGhStructureToSdDtfAssetConverter ghStructureToSdtfAssetConverter,
            ISdDtfReader sdDtfReader,
            ISdtfUtils sdtfUtils,
            IStoredAssetPoolPublic storedAssetPoolPublic,
            IParameterSdtfArgumentParser parameterSdtfArgumentParser,
            ISdMapper sdMapper,
            IAsyncHelper asyncHelper)
        {
            var sdk = container.Resolve<ITalvoNor>(new[] { new KeyValuePair<string, object>("clientId", platformPipeline.ClientId) });

            TalvoNor = sdk;
            SdkEnvironment = sdkEnvironment;
            GeometryBackendUtil = geometryBackendUtil;
            GeometryBackendContextCache = container.Resolve<IGeometryBackendContextCache>(new[] { new KeyValuePair<string, object>("sdk", sdk) });
            SdGhParamUtilsExt = sdGhParamUtils;
            SdGhInputUtil = sdGhInputUtil;
            GhCasting = ghCasting;
            GhBaking = ghBaking;
            SdGhTreeUtils = sdGhTreeUtils;
            GhStructureToSdtfAssetConverter = ghStructureToSdtfAssetConverter;
            SdDtfReader = sdDtfReader;
            SdtfUtils = sdtfUtils;
            StoredAssetPoolPublic = storedAssetPoolPublic;
            ParameterSdtfArgumentParser = parameterSdtfArgumentParser;
            SdMapper = sdMapper;
            AsyncHelper = asyncHelper;
        }

        #region SDK

        /// <inheritdoc />
        public ITalvoNor TalvoNor { get; }

        /// <inheritdoc />
        public IAuthenticationClient AuthenticationClient => TalvoNor.AuthenticationClient;

        /// <inheritdoc />
        public IPlatformClient PlatformClient => TalvoNor.PlatformClient;

        /// <inheritdoc />
        public IGeometryBackendClient GeometryBackendClient => TalvoNor.GeometryBackendClient;

        #endregion

        #region Utilities

        /// <inheritdoc />
        public ISdkEnvironment SdkEnvironment { get; }

        /// <inheritdoc />
        public IGeometryBackendUtil GeometryBackendUtil { get; }

        /// <inheritdoc />
        public IGeometryBackendContextCache GeometryBackendContextCache { get; }

        /// <inheritdoc />
        public ISdGhParamUtilsExt SdGhParamUtilsExt { get; }

        /// <inheritdoc />
        public ISdGhInputUtil SdGhInputUtil { get; }

        /// <inheritdoc />
        public IGhCasting GhCasting { get; }

        /// <inheritdoc />
        public IGhBaking GhBaking { get; }

        /// <inheritdoc />
        public ISdGhTreeUtils SdGhTreeUtils { get; }

        /// <inheritdoc />
        public IGhStructureToSdDtfAssetConverter GhStructureToSdtfAssetConverter { get; }

        /// <inheritdoc />
        public ISdDtfReader SdDtfReader { get; }

        /// <inheritdoc />
        public ISdtfUtils SdtfUtils { get; }

        /// <inheritdoc />
        public IStoredAssetPoolPublic StoredAssetPoolPublic { get; }

        /// <inheritdoc />
        public IParameterSdtfArgumentParser ParameterSdtfArgumentParser { get; }

        /// <inheritdoc />
        public ISdMapper SdMapper { get; }

        /// <inheritdoc />
        public IAsyncHelper AsyncHelper { get; }

        #endregion
    }
}
