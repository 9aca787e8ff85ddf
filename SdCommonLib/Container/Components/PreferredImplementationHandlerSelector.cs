/*
 * Holds a map from each service to its preferred implementation, which Windsor consults before
 * choosing among a service's handlers. Setting a service again replaces the earlier choice.
 */
using Castle.MicroKernel;

namespace ElviDex.Common.Container.Components
{
    /// <summary>
    /// Picks, for a service several components implement, the implementation an IIocConfiguration set as preferred.
    /// </summary>
    public class PreferredImplementationHandlerSelector : IHandlerSelector
    {
        private readonly Dictionary<Type, Type> Preferred = new Dictionary<Type, Type>();

        public void SetPreferredImplementation(Type service, Type implementation)
        {
            Preferred[service] = implementation;
        }

        public bool HasOpinionAbout(string key, Type service)
        {
            // Lookups by key are left to Windsor.
            return key == null && Preferred.ContainsKey(service);
        }

        public IHandler SelectHandler(string key, Type service, IHandler[] handlers)
        {
            // If no handler has the preferred implementation, the first handler is used.
            return handlers.FirstOrDefault(h => h.ComponentModel.Implementation == Preferred[service]) ?? handlers.FirstOrDefault();
        }
    }
}
