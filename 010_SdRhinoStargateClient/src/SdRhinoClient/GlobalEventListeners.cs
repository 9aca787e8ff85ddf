/*
 * Hooks a registry watch on the authentication client's stored refresh token, so the login service
 * logs out once that token is gone.
 */
using System;
using ElviDex.Common.Container;
using SdRhinoStargateClient.Service.Interfaces;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Util;

namespace SdRhinoStargateClient
{
    internal class GlobalEventListeners
    {
        public static void Listen(IIocContainer container)
        {
            ISdRhStargateClientServicesFacade facade = container.Resolve<ISdRhStargateClientServicesFacade>();
            IAuthenticationClientEnvironment authEnv = facade.AuthenticationClient.Environment;
            ISdRhStargateLoginService loginService = container.Resolve<ISdRhStargateLoginService>();

            // A null monitor means no automatic logout will happen; only the error below is
            // written.
            IRegistryMonitor regRefreshToken = authEnv.GetRefreshTokenMonitor(facade.AuthenticationClient.ClientId);
            if(regRefreshToken != null)
            {
                regRefreshToken.RegChanged += (s, e) =>
                {
                    // Each change re-reads the stored token, and Logout runs only when it is now
                    // null or empty.
                    if (string.IsNullOrEmpty(authEnv.GetRefreshTokenFromRegistry(facade.AuthenticationClient.ClientId)))
                    {
                        loginService.Logout();
                    }
                };
            } else
            {
                Console.Error.WriteLine("Could not get monitor for the refresh token.");
            }
        }
    }
}
