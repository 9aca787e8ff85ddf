namespace ElviDex.Common.Threading
{
    /// <summary>
    /// Runs asynchronous work to its end from synchronous code (e.g. a component's solve).
    /// </summary>
    public interface IAsyncHelper
    {
        TResult RunSync<TResult>(Func<Task<TResult>> func);
        void RunSync(Func<Task> func);
    }
}
