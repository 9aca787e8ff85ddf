using System;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend;

namespace ElviDex.SDK.Factory
{
    /// <summary>
    /// A factory that can be used to create Auth Objects.
    /// </summary>
    public interface ITalvoNorTypedFactory
    {
        /// <summary>
        /// Creates a new AuthenticationClient.
        /// </summary>
        /// <returns>
        /// A new AuthenticationClient.
        /// </returns>
        IAuthenticationClient CreateAuthenticationClient();

        /// <summary>
        /// Creates a new IAuthenticationClient.
        /// </summary>
        /// <param name="clientId">
        /// If no Client ID is specified, the Client ID from the Environment will be used.
        /// </param>
        /// <returns>
        /// A new AuthenticationClient.
        /// </returns>
        IAuthenticationClient CreateAuthenticationClient(string clientId);

        /// <summary>
        /// Creates a new IAuthenticationClient.
        /// </summary>
        /// <param name="clientId">
        /// If no Client ID is specified, the Client ID from the Environment will be used.
        /// </param>
        /// <param name="authenticationClientEnvironment">
        /// The authentication environment the client is working in
        /// </param>
        /// <returns>
        /// A new AuthenticationClient that will be configured according to the AuthenticationClientEnvironment
        /// </returns>
        IAuthenticationClient CreateAuthenticationClient(String clientId,
            IAuthenticationClientEnvironment authenticationClientEnvironment);

        /// <summary>
        /// Creates a new PlatformClient.
        /// </summary>
        /// <param name="authenticationClient">An authenticationClient that the created platformClient will use</param>
        /// <returns>
        /// A new PlatformClient.
        /// </returns>
        IPlatformClient CreatePlatformClient(IAuthenticationClient authenticationClient);

        /// <summary>
        /// Creates a new PlatformClient.
        /// </summary>
        /// <param name="authenticationClient">An authenticationClient that the created platformClient will use</param>
        /// <param name="platformClientEnvironment">The envirionment information for the platform client</param>
        /// <returns>
        /// A new PlatformClient.
        /// </returns>
        IPlatformClient CreatePlatformClient(IAuthenticationClient authenticationClient,
            IPlatformClientEnvironment platformClientEnvironment);
    }
}
