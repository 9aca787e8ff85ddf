/*
 * Holds the plug-in's single container and hands out its services through static properties. Init
 * starts the container once under a lock, from this assembly and the listed assembly names. On
 * failure it logs to the Rhino command line and returns false. Container calls Init on every
 * access. Get resolves a service the first time its type is requested and caches it, so each
 * property returns that same object from then on, whatever lifestyle the service was registered
 * with.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Castle.Windsor;
using Grasshopper;
using Grasshopper.GUI;
using Rhino;
using ElviDex.Common.Assets;
using ElviDex.Common.Container;
using ElviDex.Common.Threading;
using ElviDex.Public.Aws.ClientFactory;
using ElviDex.Public.Aws.InstanceInfo;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Import;
using ElviDex.Public.Grasshopper.Material;
using ElviDex.Public.Grasshopper.Menu;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.InstanceInfo;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.Public.Interfaces.Grasshopper.Utilities;
using ElviDex.Public.Misc;
using ElviDex.Public.Rhino;
using ElviDex.Public.Rhino.Export;
using ElviDex.Public.Rhino.Import;
using ElviDex.Public.Rhino.Material;
using ElviDex.Public.Rhino.Misc;
using ElviDex.SDK;
using ElviDex.SDK.GeometryBackend;
using DalraDor.Editor;
using DalraDor.Service;
using DalraDor.Service.Interfaces;

namespace ElviDex.Public.Grasshopper.Utils
{
    /// <summary>
    /// The container of the DalraDor plug-in (the files call it SdForGhIocContainer): started once from the assemblies
    /// beside the plug-in, and the services the components use, each resolved from it on first use.
    /// </summary>
    public class IocContainer
    {
        private static readonly List<string> AssemblyNames = new List<string>
        {
            "SdCommonLib",
            "SdPublicLib",
            "TalvoNor",
            "TalvoNor.SdTf",
            "SdAwsConnectorPublicLib",
            "IxvoNia",
            "SdGhPublicLib",
        };

        /// <summary>
        /// Guards both the start and the service cache. Get reaches Container, and so Init, while
        /// already holding this lock; the C# lock is reentrant on one thread, so this does not
        /// deadlock.
        /// </summary>
        private static readonly object Lock = new object();
        /// <summary>
        /// Stays null until Init succeeds. Once set, it is never replaced.
        /// </summary>
        private static IIocContainer IocContainer_;
        /// <summary>
        /// Services resolved so far, keyed by the requested type. Entries are never removed.
        /// </summary>
        private static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

        /// <summary>
        /// Protected, so the class cannot be created from outside but can still be derived from.
        /// </summary>
        protected IocContainer() { }

        /// <summary>
        /// Starts the container unless it runs already; false if it could not be started.
        /// </summary>
        public static bool Init()
        {
            lock (Lock)
            {
                // A started container is reused, so repeated calls cost only taking the lock.
                if (IocContainer_ != null)
                    return true;
                try
                {
                    IocContainer_ = Initializer.InitializeContainer(typeof(IocContainer).Assembly, AssemblyNames);
                    return true;
                }
                catch (Exception e)
                {
                    // The failure is logged, not thrown. IocContainer_ stays null, so the next
                    // call to Init tries again.
                    RhinoApp.WriteLine("ElviDex: the plug-in's container could not be started: " + e);
                    return false;
                }
            }
        }

        /// <summary>
        /// The Windsor container, installed from the assemblies the plug-in uses.
        /// </summary>
        public static IWindsorContainer Container => Init() ? (IWindsorContainer)IocContainer_.GetContainer() : null;

        /// <summary>
        /// The plug-in's version.
        /// </summary>
        public static string Version => typeof(IocContainer).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;

        /// <summary>
        /// Grasshopper's editor window, the parent of the plug-in's dialogs.
        /// </summary>
        public static GH_DocumentEditor DocumentEditor => Instances.DocumentEditor;

        /// <summary>
        /// The service resolved once from the container.
        /// </summary>
        private static T Get<T>()
        {
            lock (Lock)
            {
                // The first request for a type resolves it from the container. Every later request
                // returns the cached object, even for a service registered as transient.
                if (!Services.TryGetValue(typeof(T), out var service))
                {
                    // Resolution runs inside the lock, so concurrent first requests for any
                    // services are handled one at a time.
                    service = Container.Resolve<T>();
                    Services[typeof(T)] = service;
                }
                return (T)service;
            }
        }

        public static IInternalServices InternalServices => Get<IInternalServices>();

        /// <summary>
        /// Resolves the SDK that TalvoNorInstaller registers as a singleton with the Grasshopper
        /// client id.
        /// </summary>
        public static ITalvoNor TalvoNor => Get<ITalvoNor>();

        public static IInstanceInfoPublic InstanceInfoPublic => Get<IInstanceInfoPublic>();

        public static IInstanceInfoAwsPublic InstanceInfoAwsPublic => Get<IInstanceInfoAwsPublic>();

        public static IGhParamContextMenuBuilder GhParamContextMenuBuilder => Get<IGhParamContextMenuBuilder>();

        public static IGhDocumentPayloadManager DocumentPayloadManager => Get<IGhDocumentPayloadManager>();

        public static IGhSdtfLoader GhSdtfLoader => Get<IGhSdtfLoader>();

        /// <summary>
        /// The ElviDex Input and Output components of each open document (plain state, kept here once).
        /// </summary>
        public static SdEditorComponentRegistryGlobal SdEditorComponentRegistry { get; } = new SdEditorComponentRegistryGlobal();

        public static ILoadParameterValuesHandler LoadParameterValuesHandler => Get<ILoadParameterValuesHandler>();

        public static ISdToRhMaterialConverter SdToRhMaterialConverter => Get<ISdToRhMaterialConverter>();

        /// <summary>
        /// The typed factory itself is cached, so every caller shares one factory object.
        /// </summary>
        public static IRhObjectExporterOptionsTypedFactory RhObjectExporterOptionsFactory => Get<IRhObjectExporterOptionsTypedFactory>();

        public static IGhCasting GhCasting => Get<IGhCasting>();

        public static IGhMaterialFactory GhMaterialFactory => Get<IGhMaterialFactory>();

        public static IGhIterators GhIterators => Get<IGhIterators>();

        public static IRhTransformUtilities RhTransformUtilities => Get<IRhTransformUtilities>();

        public static IAssetUtilities AssetUtilities => Get<IAssetUtilities>();

        public static IAsyncHelper AsyncHelper => Get<IAsyncHelper>();

        public static IEmailUtilities EmailUtilities => Get<IEmailUtilities>();

        public static IGhBaking GhBaking => Get<IGhBaking>();

        public static IRhinoHeadlessDocumentLoader RhinoLoader => Get<IRhinoHeadlessDocumentLoader>();

        public static IObjLoader ObjLoader => Get<IObjLoader>();

        public static IHyperGooUtils HyperGooUtils => Get<IHyperGooUtils>();

        public static IHashingUtilities HashingUtilities => Get<IHashingUtilities>();

        public static IAwsClientFactoryPublic AwsClientFactoryPublic => Get<IAwsClientFactoryPublic>();

        public static IMeshReducer MeshReducer => Get<IMeshReducer>();

        public static ISdGhInputUtil SdGhInputUtil => Get<ISdGhInputUtil>();

        public static IGHInputParametersService GHInputParametersService => Get<IGHInputParametersService>();

        public static IGhParamCompatibilityChecker GhParamCompatibilityChecker => Get<IGhParamCompatibilityChecker>();

        public static IGhComponentWiring GhComponentWiring => Get<IGhComponentWiring>();

        /// <summary>
        /// The geometry backend contexts of the plug-in's SDK (<see cref="TalvoNor"/>).
        /// </summary>
        public static IGeometryBackendContextCache GeometryBackendContextCache => Get<IGeometryBackendContextCache>();
    }
}
