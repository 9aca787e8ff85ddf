using System.Collections.Generic;
using ElviDex.Common.Container;
using System.IO;
using System.Linq;

namespace ElviDex.Public.InstanceInfo
{
    public class InstanceInfoPublicSingleton : IInstanceInfoPublic
        , INeedsLateDependencyResolving
    {
        private IEnumerable<IInstanceInfoPublicProvider> InstanceInfoPublicProviders { get; set; }

        /// <summary>
        /// True if any provider reports that the app runs on a cloud worker machine.
        /// </summary>
        public bool RunningOnElviDexCloudServer
        {
            get
            {
                foreach( IInstanceInfoPublicProvider instanceInfoProvider in InstanceInfoPublicProviders )
                {
                    if( instanceInfoProvider.RunningOnElviDexCloudServer )
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// True when the app runs as a headless worker on the cloud server, or when
        /// headless mode is forced for local testing. Any provider may disable it.
        /// </summary>
        public bool RunningInHeadlessElviDexWorkerMode
        {
            get
            {
                if( ForceHeadlessElviDexWorkerModeForLocalTesting )
                {
                    return true;
                }

                if( InstanceInfoPublicProviders.Any( provider => provider.DisableHeadlessElviDexWorkerMode ) )
                {
                    return false;
                }

                return RunningOnElviDexCloudServer;
            }
        }

        /// <summary>
        /// ElviDex per machine settings directory
        /// </summary>
        public string ConfigDirectory
        {
            get { return Path.Combine( @"c:\", "elvidexcommands" ); }
        }

        /// <summary>
        /// This is to force headless mode when executed on a local machine to test that code path.
        /// </summary>
        public bool ForceHeadlessElviDexWorkerModeForLocalTesting
        {
            get
            {
                return File.Exists( Path.Combine( ConfigDirectory, "local_worker_testing" ) );
            }
        }

        public void ResolveLateDependencies(IIocContainer container)
        {
            InstanceInfoPublicProviders = container.ResolveAll<IInstanceInfoPublicProvider>();
        }
    }
}
