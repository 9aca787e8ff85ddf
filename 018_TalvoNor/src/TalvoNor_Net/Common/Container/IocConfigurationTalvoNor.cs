using ElviDex.Common.Container;
using ElviDex.SDK.Util;
using System.Runtime.InteropServices;

namespace ElviDex.SDK.Container
{
    /// <summary>
    /// Registers the preferred implementations of the SDK.
    /// </summary>
    public class IocConfigurationTalvoNor : IIocConfiguration
    {
        /// <summary>
        /// Chooses the SDK environment implementation depending on the operating system.
        /// </summary>
        /// <param name="container"></param>
        public void Configure(IIocContainer container)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                container.SetPreferredImplementation(typeof(ISdkEnvironment), typeof(SdkEnvironmentSingleton));
                return;
            }
            container.SetPreferredImplementation(typeof(ISdkEnvironment), typeof(SdkEnvironmentJsonConfigSingleton));
        }
    }
}
