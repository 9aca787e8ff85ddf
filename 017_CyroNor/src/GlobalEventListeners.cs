/*
 * Propagates an outside logout. It watches the client's refresh token in the registry and logs the
 * login service out when that token becomes empty.
 */
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.SDK.Util;
using System;
using Container = ElviDex.Common.Container;
namespace CyroNor
{
    internal class GlobalEventListeners
    {
        public static void Listen(Container.IIocContainer container)
        {
            var facade = container.Resolve<Service.Interfaces.ISdGhExternalServicesFacade>();
            var env = facade.AuthenticationClient.Environment;
            var loginService =  container.Resolve<Service.Interfaces.ISdGhLoginService>();
            var monitor = env.GetRefreshTokenMonitor(facade.AuthenticationClient.ClientId);
            // Without a monitor no change is observed, so only an error line is written.
            if (monitor != null)
                monitor.RegChanged += (s, e) =>
                {
                    var refreshedToken = env.GetRefreshTokenFromRegistry(facade.AuthenticationClient.ClientId);
                    // Only an empty or missing token triggers Logout; a changed non-empty token
                    // leaves the login in place.
                    if (String.IsNullOrEmpty(refreshedToken))
                    {
                        // someone (maybe the other instance of the plugin?) did a logout
                        loginService.Logout();
                    }
                };
            else
                Console.Error.WriteLine("Could not get monitor for the refresh token.");
        }
    }
}
