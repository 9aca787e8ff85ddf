/*
 * Registers with a Windsor container each class in this assembly whose namespace is one of the
 * listed ones, exposing it under its default interfaces. Classes whose name ends in "Singleton" or
 * "Factory" get a singleton lifestyle and all others are transient. The two filters are exact
 * complements, so each matching class is registered once.
 */
using Castle.Core;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using System.Collections.Generic;

public class ByNamespaceInstaller : IWindsorInstaller
{
    /// <summary>
    /// Matching uses List.Contains, so a nested namespace such as ElviDex.Public.Assets.Extra is
    /// not picked up.
    /// </summary>
    private static readonly List<string> Namespaces = new List<string>
    {
        "ElviDex.Public.Assets",
        "ElviDex.Public.Container",
        "ElviDex.Public.Exceptions",
        "ElviDex.Public.Factory",
        "ElviDex.Public.Geometry",
        "ElviDex.Public.InstanceInfo",
        "ElviDex.Public.Logging",
        "ElviDex.Public.Material",
        "ElviDex.Public.Misc",
        "ElviDex.Public.Sdgtf"
    };

    public void Install(IWindsorContainer container, IConfigurationStore store)
    {
        // All transient objects exposing default interfaces (those that have a default interface)
        container.Register(Classes.FromThisAssembly()
                .Where(type => Namespaces.Contains(type.Namespace) && !(type.Name.EndsWith("Singleton") || type.Name.EndsWith("Factory")) )
                .WithService.DefaultInterfaces()
                .Configure(c => c.LifestyleTransient())
        );

        // All singleton objects exposing default interfaces (those that have a default interface)
        container.Register(Classes.FromThisAssembly()
                .Where(type => Namespaces.Contains(type.Namespace) && (type.Name.EndsWith("Singleton") || type.Name.EndsWith("Factory")))
                .WithService.DefaultInterfaces()
                .Configure(c => c.LifestyleSingleton())
        );
    }
}
