/*
 * Wraps a Windsor container behind IIocContainer, forwarding resolve and release calls and turning
 * argument objects into Windsor arguments through ContainerArguments.From. The constructor hooks a
 * PreferredImplementationHandlerSelector into the kernel. Later SetPreferredImplementation calls
 * then change which handler the kernel picks for a service, registering the implementation first
 * when needed.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using ElviDex.Common.Container;
using ElviDex.Common.Container.Components;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Container
{
    public class IocContainerSingleton : IIocContainer
    {
        public IocContainerSingleton(IWindsorContainer container)
        {
            Container = container;
            // The selector added here is the same object held in PreferredImplementations, so
            // preferences set after construction reach the kernel without adding it again.
            Container.Kernel.AddHandlerSelector(PreferredImplementations);
        }

        private IWindsorContainer Container { get; set; }

        private PreferredImplementationHandlerSelector PreferredImplementations { get; } = new PreferredImplementationHandlerSelector();

        public object GetContainer()
        {
            return Container;
        }

        public void Release(object obj)
        {
            Container.Release(obj);
        }

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public T Resolve<T>(object o)
        {
            return Container.Resolve<T>(ContainerArguments.From(o));
        }

        public object Resolve(Type type)
        {
            return Container.Resolve(type);
        }

        public object Resolve(Type type, object o)
        {
            return Container.Resolve(type, ContainerArguments.From(o));
        }

        /// <summary>
        /// Each element is released through Release, in array order.
        /// </summary>
        public void ReleaseAll(Array objs)
        {            
            foreach (var o in objs)
            {
                Release(o);
            }            
        }

        public Array ResolveAll(Type type)
        {
            return Container.ResolveAll(type);
        }

        public Array ResolveAll(Type type, object arguments)
        {
            return Container.ResolveAll(type, ContainerArguments.From(arguments));
        }

        public IEnumerable<T> ResolveAll<T>()
        {
            return Container.ResolveAll<T>();
        }

        public IEnumerable<T> ResolveAllImplementationsOf<T>()
        {
            // Walks every handler whose service is assignable to T and resolves each by component
            // name and its first service. ToList resolves them all during this call rather than
            // when the caller enumerates.
            return Container.Kernel.GetAssignableHandlers(typeof(T))
                .Select(h => (T)Container.Kernel.Resolve(h.ComponentModel.Name, h.ComponentModel.Services.First()))
                .ToList();
        }

        public void SetPreferredImplementation(Type service, Type implementation)
        {
            if (!Container.Kernel.GetHandlers(service).Any(h => h.ComponentModel.Implementation == implementation))
            {
                Container.Register(Component.For(service).ImplementedBy(implementation).Named(implementation.FullName + "@" + service.FullName));
            }
            PreferredImplementations.SetPreferredImplementation(service, implementation);
        }
    }
}
