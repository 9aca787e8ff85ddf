/*
 * A static IoC container for the attribute components, built lazily from the listed assemblies.
 * Its shortcut properties resolve services from it on each access.
 */
using System.Collections.Generic;
using ElviDex.Common.Attributes;
using ElviDex.Common.Container;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Rhino.Misc;

namespace GrasshopperHyperGooComponents
{
    /// <summary>
    /// The container of the attribute components, started on first use from the assemblies beside the plug-in, and the
    /// services the components use.
    /// </summary>
    public static class GrasshopperHyperGooComponentsContainer
    {
        /// <summary>
        /// Lazy builds the container once, on first use of Container. The lambda reads
        /// AssemblyNames only then, after all static initializers have run, so the field order here
        /// is harmless.
        /// </summary>
        private static readonly System.Lazy<IIocContainer> Container_ = new System.Lazy<IIocContainer>(() =>
            Initializer.InitializeContainer(typeof(GrasshopperHyperGooComponentsContainer).Assembly, AssemblyNames));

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
        /// Resolved again on every access; whether the same instance comes back depends on the
        /// container's registration.
        /// </summary>
        public static IHyperGooUtils HyperGooUtils => Container.Resolve<IHyperGooUtils>();

        public static IRhTransformUtilities RhTransformUtilities => Container.Resolve<IRhTransformUtilities>();

        public static IReservedAttributeKeys ReservedAttributeKeys => Container.Resolve<IReservedAttributeKeys>();
    }
}
