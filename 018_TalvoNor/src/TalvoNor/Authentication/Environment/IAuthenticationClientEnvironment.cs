using ElviDex.SDK.Util;
using System;


namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Endpoint and persisted refresh tokens of the authentication backend.
    /// </summary>
    public interface IAuthenticationClientEnvironment
    {
        /// <summary>
        /// The URL of the OIDC authorization server.
        /// </summary>
        string Endpoint { get; }

        /// <summary>
        /// The client id used when none is given.
        /// </summary>
        string DefaultClientId { get; }

        IRegistryMonitor GetRefreshTokenMonitor(string clientId);

        bool SaveRefreshTokenToRegistry(string clientId, string token);

        String GetRefreshTokenFromRegistry(string clientId);

        bool ClearRefreshTokenFromRegistry(string clientId);
    }

    /// <summary>
    /// Endpoint of the platform backend.
    /// </summary>
    public interface IPlatformClientEnvironment
    {
        /// <summary>
        /// The URL of the platform API.
        /// </summary>
        string Endpoint { get; }

        string GetPlatformFrontendUrl();
    }
}
