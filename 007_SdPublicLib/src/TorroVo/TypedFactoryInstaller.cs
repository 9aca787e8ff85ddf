/*
 * Registers IAssetTypedFactory as a singleton Windsor typed factory, so the container supplies its
 * implementation. AsFactory needs the typed factory facility already added.
 */
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ElviDex.Public.Assets;

public class TypedFactoryInstaller : IWindsorInstaller
{
    public void Install(IWindsorContainer container, IConfigurationStore store)
    {
        container.Register(Component.For<IAssetTypedFactory>().AsFactory().LifestyleSingleton());
    }
}
