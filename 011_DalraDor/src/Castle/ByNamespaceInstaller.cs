/*
 * Registers this assembly's classes from the DalraDor.Service and DalraDor.Utilities namespaces in
 * Windsor under their default interfaces. It does so in two passes split by name suffix.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using System.Collections.Generic;

public class ByNamespaceInstaller : IWindsorInstaller
{
    /// <summary>
    /// The match is on the exact namespace, so classes in sub-namespaces such as
    /// DalraDor.Service.Interfaces are not picked up.
    /// </summary>
    private static readonly List<string> Namespaces = new List<string>
    {
        "DalraDor.Service",
        "DalraDor.Utilities"
    };

    /// <summary>
    /// Classes whose names end in neither Singleton nor Factory get a new instance on each resolve.
    /// </summary>
    public void Install(IWindsorContainer container, IConfigurationStore store)
    {
        // Make sure we do not install factories and singletons as transient
        container.Register
        (
            Classes
                .FromThisAssembly()
                .Where(type => Namespaces.Contains(type.Namespace) && !type.Name.EndsWith("Singleton") && !type.Name.EndsWith("Factory"))
                .WithService.DefaultInterfaces()
                .Configure(c => c.LifestyleTransient())
        );

        // Classes whose names end in Singleton or Factory share one instance. The two filters are
        // complementary, so no class is registered twice.
        container.Register
        (
            Classes
                .FromThisAssembly()
                .Where(type => Namespaces.Contains(type.Namespace) && (type.Name.EndsWith("Singleton") || type.Name.EndsWith("Factory")))
                .WithService.DefaultInterfaces()
                .Configure(c => c.LifestyleSingleton())
        );
    }
}
