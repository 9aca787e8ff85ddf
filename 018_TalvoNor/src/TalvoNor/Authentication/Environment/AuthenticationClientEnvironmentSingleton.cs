using ElviDex.SDK.Client;
using ElviDex.SDK.Config.Interfaces;
using ElviDex.SDK.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;


namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Holds all endpoints and structures required to access the platform over the HTTP protocol.
    /// The properties and methods in this class are singletons and are persisted through
    /// application executions by using the <see cref="ISdkEnvironment"/> registry.
    /// </summary>
    public class AuthenticationClientEnvironmentSingleton : IAuthenticationClientEnvironment
    {
        /// <summary>
        /// The URL to access the OIDC authorization server.
        /// </summary>
        private const string ELVIDEX_ENDPOINT = "https://www.platform.example";

        private readonly string userDefinedApiEndpoint;
        private readonly ISdkConfig config;

        /// <summary>
        /// Initializes a new authentication client environment singleton with the specified SDK environment, configuration, and optional endpoint.
        /// </summary>
        /// <param name="sdkEnvironment">The SDK environment instance.</param>
        /// <param name="sdkConfig">The SDK configuration instance.</param>
        /// <param name="endpoint">The custom endpoint for authentication API.</param>
        public AuthenticationClientEnvironmentSingleton(ISdkEnvironment sdkEnvironment, ISdkConfig sdkConfig, String endpoint = null)
        {
            this.SdkEnvironment = sdkEnvironment;
            this.config = sdkConfig;
            this.userDefinedApiEndpoint= endpoint;
        }

        /// <inheritdoc/>
        public string Endpoint { get {
                if(this.userDefinedApiEndpoint!=null)
                    return this.userDefinedApiEndpoint;

                if (!String.IsNullOrEmpty(this.config?.AuthenticationApiEndpoint))
                    return this.config.AuthenticationApiEndpoint;

                var endpoint = this.SdkEnvironment.GetSdkRegistryKeyValueAsString("", AuthenticationApiEndPointKey);
                if (String.IsNullOrEmpty(endpoint))
                    return ELVIDEX_ENDPOINT;
                return endpoint;
            } }

        public string DefaultClientId { get { return "00000000-0000-0000-0000-000000000000"; } }

        /// <summary>
        /// Registry key name of the refresh token.
        /// </summary>
        private static string RefreshTokenKey { get { return "RefreshToken"; } }

        /// <summary>
        /// Registry key name of the authentication API endpoint.
        /// </summary>
        private static string AuthenticationApiEndPointKey { get { return "AuthenticationApiEndPoint"; } }

        /// <summary>
        /// The current SDK environment.
        /// </summary>
        private ISdkEnvironment SdkEnvironment { get; set; }

        private readonly Dictionary<string, string> _clientRegistryPathCache = new Dictionary<string, string>();

        /// <summary>
        /// Calculates the registry path for authentication client registry path based on the client id.
        /// Calculation is done with SHA256 of the client id.
        /// </summary>
        /// <param name="clientId">The client id.</param>
        /// <returns>Registry path relative to the ElviDex root.</returns>
        private string GetClientRegistryPath(string clientId)
        {
            string actualLookupId = string.IsNullOrEmpty(clientId) ? DefaultClientId : clientId;

            // check cache
            if (_clientRegistryPathCache.TryGetValue(actualLookupId, out string cachedPath))
            {
                return cachedPath;
            }

            using (SHA256 sha256Hash = SHA256.Create())
            {
                string registryPath = BitConverter.ToString(sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(actualLookupId))).Replace("-", "").ToLower();

                // cache the path
                _clientRegistryPathCache[actualLookupId] = registryPath;

                return registryPath;
            }
        }

        /// <inheritdoc/>
        public IRegistryMonitor GetRefreshTokenMonitor(string clientId)
        {
            string registryPath = GetClientRegistryPath(clientId);
            return SdkEnvironment.GetSdkRegistryKeyMonitor(registryPath, RefreshTokenKey);
        }

        /// <inheritdoc/>
        public bool SaveRefreshTokenToRegistry(string clientId, string token)
        {
            string registryPath = GetClientRegistryPath(clientId);

            bool result = SdkEnvironment.SetSdkRegistryKeyValue(registryPath, RefreshTokenKey, token);

            return result;
        }

        /// <inheritdoc/>
        public String GetRefreshTokenFromRegistry(string clientId)
        {
            string registryPath = GetClientRegistryPath(clientId);
            return SdkEnvironment.GetSdkRegistryKeyValueAsString(registryPath, RefreshTokenKey);
        }

        /// <inheritdoc/>
        public bool ClearRefreshTokenFromRegistry(string clientId)
        {
            string registryPath = GetClientRegistryPath(clientId);
            return SdkEnvironment.ClearSdkRegistryKeyValue(registryPath, RefreshTokenKey);
        }
    }
}
