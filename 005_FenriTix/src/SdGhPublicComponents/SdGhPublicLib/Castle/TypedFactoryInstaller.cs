/*
 * Registers five factory interfaces as Castle Windsor typed factories. Each is a singleton whose
 * implementation Windsor generates, so callers such as RhGeometryAssetBuilder can Create and
 * Release builder components through an interface. AsFactory needs the TypedFactoryFacility to be
 * added to the container before this installer runs.
 */
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;

using ElviDex.Public.Grasshopper.Checker;
using ElviDex.Public.Rhino.Assets;
using ElviDex.Public.Rhino.Gltf;

public class TypedFactoryInstaller : IWindsorInstaller
{
    public void Install(IWindsorContainer container, IConfigurationStore store)
    {
        // Arguments passed to a generated Create method are handed to the resolved component, as
        // RhGeometryAssetBuilder does when it passes in its glTF builder.
        container.Register
        (
            Component
                .For<IRhSdgtfGltfGeometryAssetBuilderTypedFactory>()
                .AsFactory()
                .LifestyleSingleton()
        );

        container.Register
        (
            Component
                .For<IRhGltfMeshGeometryAssetBuilderTypedFactory>()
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

        container.Register
        (
            Component
                .For<IRhGltfNodeBuilderTypedFactory>()
                .AsFactory()
                .LifestyleSingleton()
        );

        container.Register
        (
            Component
                .For<IGhxDisallowedComponentTypedFactory>()
                .AsFactory()
                .LifestyleSingleton()
        );
    }
}
