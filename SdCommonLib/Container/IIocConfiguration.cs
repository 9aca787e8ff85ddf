namespace ElviDex.Common.Container
{
    /// <summary>
    /// Run by the container start-up after the installers: picks preferred implementations.
    /// </summary>
    public interface IIocConfiguration
    {
        void Configure(IIocContainer container);
    }
}
