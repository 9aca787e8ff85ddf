/*
 * Holds the log reporters, which stay an empty list until ResolveLateDependencies fetches every
 * registered implementation from the container. Dispose hands each reporter back to the stored
 * container through Release.
 */
using ElviDex.Common.Container;
using System.Collections.Generic;

namespace ElviDex.Public.Logging
{
    public class LogMessageReporterContainerSingleton : ILogMessageReporterContainer
        , INeedsLateDependencyResolving
    {
        public LogMessageReporterContainerSingleton(IIocContainer container)
        {
            Container = container;
            Reporters = new List<ILogMessageReporter>();
        }

        public IEnumerable<ILogMessageReporter> Reporters { get; private set; }

        private IIocContainer Container { get; set; }

        public void Dispose()
        {
            foreach (ILogMessageReporter r in Reporters)
            {
                Container.Release(r);
            }
        }

        public void ResolveLateDependencies(IIocContainer container)
        {
           Reporters = container.ResolveAllImplementationsOf<ILogMessageReporter>();
        }
    }
}
