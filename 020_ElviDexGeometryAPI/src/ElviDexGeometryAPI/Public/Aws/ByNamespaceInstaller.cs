/*
 * Registers classes from this assembly in the three listed namespaces with Windsor, each under its
 * default interfaces. The name suffix picks the lifestyle: a class ending in "Singleton" or
 * "Factory" gets one shared instance, and any other gets a new instance per resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Windsor;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;

public class ByNamespaceInstaller : IWindsorInstaller
{
    #region Private Static Fields

    /// <summary>
    /// The namespace must match exactly, so classes in child namespaces such as a deeper
    /// sub-namespace are not registered.
    /// </summary>
    static readonly List<string> Namespaces = new List<string>(new string[]
        { "ElviDex.Public.Aws.ClientFactory",
        "ElviDex.Public.Aws.Credentials",
        "ElviDex.Public.Aws.InstanceInfo"
            });
    #endregion
    #region Public Methods

    /// <summary>
    /// The two filters are opposites, so each matching class is registered exactly once.
    /// </summary>
    public void Install(IWindsorContainer container, IConfigurationStore store)
    {
        // transient
        container.Register(Classes.FromThisAssembly()
                                   .Where(type => Namespaces.Contains(type.Namespace) && !(type.Name.EndsWith("Singleton") || type.Name.EndsWith("Factory")))
                                   .WithService.DefaultInterfaces().Configure(c => c.LifestyleTransient()));

        // Singleton
        container.Register(Classes.FromThisAssembly()
                               .Where(type => Namespaces.Contains(type.Namespace) && (type.Name.EndsWith("Singleton") || type.Name.EndsWith("Factory")))
                               .WithService.DefaultInterfaces().Configure(c => c.LifestyleSingleton()));
    }
    #endregion
}
