namespace ElviDex.Common.Container
{
    /// <summary>
    /// The dependency-injection container the libraries and plug-ins resolve their services from.
    /// </summary>
    public interface IIocContainer
    {
        T Resolve<T>();
        T Resolve<T>(object arguments);
        object Resolve(Type type);
        IEnumerable<T> ResolveAll<T>();
        void Release(object obj);
        void SetPreferredImplementation(Type service, Type implementation);
    }
}
