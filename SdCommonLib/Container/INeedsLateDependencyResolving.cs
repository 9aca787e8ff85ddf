namespace ElviDex.Common.Container
{
    /// <summary>
    /// Implemented by services that resolve some of their dependencies after the container is built.
    /// </summary>
    public interface INeedsLateDependencyResolving
    {
        void ResolveLateDependencies(IIocContainer container);
    }
}
