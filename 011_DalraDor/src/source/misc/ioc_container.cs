/*
 * Provides one lazily built Castle Windsor container for the plugin, plus static accessors for the
 * services it resolves. The first read of Container creates it, adds the typed factory facility
 * and runs the installers found in three named assemblies. Each service property then resolves its
 * interface from that container on first read and returns the cached instance afterwards.
 * Components such as the set-properties component reach their helpers only through these
 * properties.
 */
using Castle.Windsor;
using Castle.Windsor.Installer;
using Castle.Facilities.TypedFactory;

namespace DalraDor
{
    internal static class IocContainer
    {
        /// <summary>
        /// Null until the first read of Container, and no other member writes it.
        /// </summary>
        private static WindsorContainer Container_;

        public static WindsorContainer Container
        {
            get
            {
                if (Container_ == null)
                {
                    // Container_ is assigned before the facility and installers run. If an
                    // installer throws, later reads return this partly set up container without
                    // running the installers again.
                    Container_ = new WindsorContainer();
                    // The facility is added before the installers so that typed factory
                    // registrations inside them can be handled.
                    Container_.AddFacility<TypedFactoryFacility>();
                    // FromAssembly.Named loads each assembly by name and runs the installer types
                    // it finds. The three calls run in this order.
                    Container_.Install(FromAssembly.Named("SdPublicLib"));
                    Container_.Install(FromAssembly.Named("SdGhPublicLib"));
                    Container_.Install(FromAssembly.Named("SdAwsConnectorPublicLib"));
                }
                return Container_;
            }
        }

        /// <summary>
        /// Each service has a private backing property and a public getter. The first read resolves
        /// through Container, building the container if needed, and every later read returns the
        /// cached instance whatever lifestyle the registration declares.
        /// </summary>
        private static ElviDex.Public.Aws.ClientFactory.IAwsClientFactoryPublic AwsClientFactoryPublic_ { get; set; }
        public static ElviDex.Public.Aws.ClientFactory.IAwsClientFactoryPublic AwsClientFactoryPublic
        {
            get
            {
                if (AwsClientFactoryPublic_ == null)
                    AwsClientFactoryPublic_ = Container.Resolve<ElviDex.Public.Aws.ClientFactory.IAwsClientFactoryPublic>();
                return AwsClientFactoryPublic_;
            }
        }

        private static ElviDex.Public.Aws.InstanceInfo.IInstanceInfoAwsPublic InstanceInfoAwsPublic_ { get; set; }
        public static ElviDex.Public.Aws.InstanceInfo.IInstanceInfoAwsPublic InstanceInfoAwsPublic
        {
            get
            {
                if (InstanceInfoAwsPublic_ == null)
                    InstanceInfoAwsPublic_ = Container.Resolve<ElviDex.Public.Aws.InstanceInfo.IInstanceInfoAwsPublic>();
                return InstanceInfoAwsPublic_;
            }
        }

        private static ElviDex.Public.Assets.IAssetUtilities AssetUtilities_ { get; set; }
        public static ElviDex.Public.Assets.IAssetUtilities AssetUtilities
        {
            get
            {
                if (AssetUtilities_ == null)
                    AssetUtilities_ = Container.Resolve<ElviDex.Public.Assets.IAssetUtilities>();
                return AssetUtilities_;
            }
        }

        private static ElviDex.Public.Misc.IHashingUtilities HashingUtilities_ { get; set; }
        public static ElviDex.Public.Misc.IHashingUtilities HashingUtilities
        {
            get
            {
                if (HashingUtilities_ == null)
                    HashingUtilities_ = Container.Resolve<ElviDex.Public.Misc.IHashingUtilities>();
                return HashingUtilities_;
            }
        }

        private static ElviDex.Public.Rhino.Import.IObjLoader ObjLoader_ { get; set; }
        public static ElviDex.Public.Rhino.Import.IObjLoader ObjLoader
        {
            get
            {
                if (ObjLoader_ == null)
                    ObjLoader_ = Container.Resolve<ElviDex.Public.Rhino.Import.IObjLoader>();
                return ObjLoader_;
            }
        }

        private static ElviDex.Public.Grasshopper.Utilities.IGhIterators GhIterators_ { get; set; }
        public static ElviDex.Public.Grasshopper.Utilities.IGhIterators GhIterators
        {
            get
            {
                if (GhIterators_ == null)
                    GhIterators_ = Container.Resolve<ElviDex.Public.Grasshopper.Utilities.IGhIterators>();
                return GhIterators_;
            }
        }

        private static ElviDex.Public.Grasshopper.Utilities.IGhCasting GhCasting_ { get; set; }
        /// <summary>
        /// SetProperties uses GhCasting to turn Grasshopper data into Rhino objects.
        /// </summary>
        public static ElviDex.Public.Grasshopper.Utilities.IGhCasting GhCasting
        {
            get
            {
                if (GhCasting_ == null)
                    GhCasting_ = Container.Resolve<ElviDex.Public.Grasshopper.Utilities.IGhCasting>();
                return GhCasting_;
            }
        }

        private static ElviDex.Public.Misc.IEmailUtilities EmailUtilities_ { get; set; }
        public static ElviDex.Public.Misc.IEmailUtilities EmailUtilities
        {
            get
            {
                if (EmailUtilities_ == null)
                    EmailUtilities_ = Container.Resolve<ElviDex.Public.Misc.IEmailUtilities>();
                return EmailUtilities_;
            }
        }

        private static ElviDex.Public.Rhino.Misc.IRhTransformUtilities RhTransformUtilities_ { get; set; }
        public static ElviDex.Public.Rhino.Misc.IRhTransformUtilities RhTransformUtilities
        {
            get
            {
                if (RhTransformUtilities_ == null)
                    RhTransformUtilities_ = Container.Resolve<ElviDex.Public.Rhino.Misc.IRhTransformUtilities>();
                return RhTransformUtilities_;
            }
        }

        private static ElviDex.Public.Grasshopper.Material.IGhMaterialFactory GhMaterialFactory_ { get; set; }
        public static ElviDex.Public.Grasshopper.Material.IGhMaterialFactory GhMaterialFactory
        {
            get
            {
                if (GhMaterialFactory_ == null)
                    GhMaterialFactory_ = Container.Resolve<ElviDex.Public.Grasshopper.Material.IGhMaterialFactory>();
                return GhMaterialFactory_;
            }
        }
    }
}
