using System.Collections.Generic;

namespace ElviDex.Common.Container
{
    /// <summary>
    /// The dependency-injection container the libraries and plug-ins resolve their services from.
    /// </summary>
    public interface IIocContainer
    {
        object GetContainer();
        T Resolve<T>();
        T Resolve<T>(object arguments);
        object Resolve(Type type);
        object Resolve(Type type, object arguments);
        IEnumerable<T> ResolveAll<T>();
        Array ResolveAll(Type type);
        Array ResolveAll(Type type, object arguments);
        /// <summary>
        /// Resolves every registered component whose implementation is a <typeparamref name="T"/>,
        /// also those registered under another service only.
        /// </summary>
        IEnumerable<T> ResolveAllImplementationsOf<T>();
        void Release(object obj);
        void ReleaseAll(Array objs);
        void SetPreferredImplementation(Type service, Type implementation);
    }
}
