/*
 * Registers with Castle Windsor each class in this assembly whose namespace is exactly one of the
 * listed ones, each under its default interfaces. Classes whose names end in Singleton or Factory
 * get a singleton lifestyle, and all others get a transient one.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Castle.MicroKernel.SubSystems.Configuration;
using System.Collections.Generic;

public class ByNamespaceInstaller : IWindsorInstaller
{
    /// <summary>
    /// Matching uses List.Contains, so only exact namespace strings count, and a type in a child
    /// namespace that is not listed here is not registered.
    /// </summary>
    private static readonly List<string> Namespaces = new List<string>()
    {
      "ElviDex.Public.Factory",
      "ElviDex.Public.Grasshopper.Assets",
      "ElviDex.Public.Grasshopper.Export",
      "ElviDex.Public.Grasshopper.Utilities",
      "ElviDex.Public.Misc",
      "ElviDex.Public.Rhino",
      "ElviDex.Public.Rhino.Assets",
      "ElviDex.Public.Rhino.Export",
      "ElviDex.Public.Rhino.Gltf",
      "ElviDex.Public.Rhino.Import",
      "ElviDex.Public.Rhino.Material",
      "ElviDex.Public.Rhino.Misc"
    };

    public void Install(Castle.Windsor.IWindsorContainer container, IConfigurationStore store)
    {
        // Make sure we do not install factories and singletons as transient
        container.Register
        (
            Castle.MicroKernel.Registration.Classes
                .FromThisAssembly()
                .Where(type => Namespaces.Contains(type.Namespace) && !type.Name.EndsWith("Singleton") && !type.Name.EndsWith("Factory"))
                .WithService.DefaultInterfaces()
                .Configure(c => c.LifestyleTransient())
        );

        // Within the listed namespaces this filter is the exact complement of the first, so each
        // class is registered once. The suffix test is case-sensitive.
        container.Register
        (
            Castle.MicroKernel.Registration.Classes
                .FromThisAssembly()
                .Where(type => Namespaces.Contains(type.Namespace) && (type.Name.EndsWith("Singleton") || type.Name.EndsWith("Factory")))
                .WithService.DefaultInterfaces()
                .Configure(c => c.LifestyleSingleton())
        );
    }
}
