using CyroNor.Pipeline;
using ElviDex.Common.Container;
using ElviDex.Public.Pipeline;

namespace CyroNor
{
    /// <summary>
    /// The plug-in runs in Grasshopper: its platform pipeline (and so the SDK's client id) is Grasshopper's, not
    /// Rhino's, which IxvoNia also offers.
    /// </summary>
    public class IocConfigurationCyroNor : IIocConfiguration
    {
        public void Configure(IIocContainer container)
        {
            container.SetPreferredImplementation(typeof(IPlatformPipeline), typeof(GrasshopperPlatformPipelineSingleton));
        }
    }
}
