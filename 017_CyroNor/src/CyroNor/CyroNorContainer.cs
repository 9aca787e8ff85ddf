using ElviDex.Common.Container;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.SdDtf.Util;
using ElviDex.SDK.GeometryBackend;
using System.Collections.Generic;

namespace CyroNor
{
    /// <summary>
    /// The plug-in's container, started on first use from the assemblies beside the plug-in, and the services its
    /// older components use directly.
    /// </summary>
    public static class CyroNorContainer
    {
        private static readonly System.Lazy<IIocContainer> Container_ = new System.Lazy<IIocContainer>(() =>
            Initializer.InitializeContainer(typeof(CyroNorContainer).Assembly, AssemblyNames));

        private static readonly List<string> AssemblyNames = new List<string>
        {
            "SdCommonLib",
            "SdPublicLib",
            "TalvoNor",
            "TalvoNor.SdTf",
            "IxvoNia",
            "SdGhPublicLib",
        };

        public static IIocContainer Container => Container_.Value;

        /// <summary>
        /// Whether components in beta are shown in the component library (hidden otherwise).
        /// </summary>
        public static bool ExposeBetaFeatures { get; set; }

        public static ISdGhParamUtilsExt SdGhParamUtils => Container.Resolve<ISdGhParamUtilsExt>();

        public static IGeometryBackendUtil GeometryBackendUtil => Container.Resolve<IGeometryBackendUtil>();

        public static ISdtfUtils SdtfUtils => Container.Resolve<ISdtfUtils>();

        public static IGhStructureToSdDtfAssetConverter GhStructureToSdDtfAssetConverter => Container.Resolve<IGhStructureToSdDtfAssetConverter>();
    }
}
