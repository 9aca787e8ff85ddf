using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ElviDex.Public.Assets;
using ElviDex.Public.Vetting;

public class TypedFactoryInstaller : IWindsorInstaller
{
    public void Install(IWindsorContainer container, IConfigurationStore store)
    {
        container.Register(Component.For<IAssetTypedFactory>().AsFactory().LifestyleSingleton());
        container.Register(Component.For<ISdRuntimeMessageTypedFactory>().AsFactory().LifestyleSingleton());
        container.Register(Component.For<ISdVettingReportTypedFactory>().AsFactory().LifestyleSingleton());
    }
}
