using Castle.Facilities.TypedFactory;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;

using ElviDex.Public.Rhino.Assets;

public class TypedFactoryInstaller : IWindsorInstaller
{
    public void Install(IWindsorContainer container, IConfigurationStore store)
    {
        container.Register
        (
            Component
                .For<IRhGeometryAssetBuilderTypedFactory>()
                .AsFactory()
                .LifestyleSingleton()
        );

        container.Register
        (
            Component
                .For<IRhGltfGeometryAssetBuilderTypedFactory>()
                .AsFactory()
                .LifestyleSingleton()
        );

        container.Register
        (
          Component
                .For<IRhSdgtfGeometryAssetBuilderTypedFactory>()
                .AsFactory()
                .LifestyleSingleton()
        );
    }
}
