using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using CyroNor.Pipeline;
using ElviDex.SDK;

/// <summary>
/// The plug-in's one SDK, signed in as the Grasshopper client: the menu, the services and the components share it.
/// </summary>
public class TalvoNorInstaller : IWindsorInstaller
{
    public void Install(IWindsorContainer container, IConfigurationStore store)
    {
        container.Register
        (
            Component
                .For<ITalvoNor>()
                .ImplementedBy<TalvoNor>()
                .DependsOn(Dependency.OnValue("clientId", new GrasshopperPlatformPipelineSingleton().ClientId))
                .LifestyleSingleton()
        );
    }
}
