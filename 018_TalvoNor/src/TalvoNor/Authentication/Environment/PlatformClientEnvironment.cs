using ElviDex.SDK.Authentication.DTO;
using ElviDex.SDK.Client;
using ElviDex.SDK.Config.Interfaces;
using ElviDex.SDK.Util;
using System;

namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Holds all endpoints and structures required to access the platform over the HTTP protocol.
    /// The properties and methods in this class are singletons and are persisted through
    /// application executions by using the <see cref="ISdkEnvironment"/> registry.
    /// </summary>
    public class PlatformClientEnvironment : IPlatformClientEnvironment
    {
        private const string DEFAULT_BACKEND_URL = "https://www.platform.example";
        private const string DEFAULT_FRONTEND_URL = "https://www.platform.example";

        const string ENDPOINT_KEY = "PlatformApiEndPoint";

        private readonly string userDefinedApiEndpoint;
        private readonly ISdkConfig sdkConfig;

        /// <summary>
        /// Initializes a new platform client environment singleton with the specified SDK environment and authentication client environment.
        /// </summary>
        /// <param name="sdkEnvironment">The SDK environment instance.</param>
        /// <param name="sdkConfig">The SDK configuration instance.</param>
        /// <param name="authenticationClientEnvironment">The authentication client environment instance.</param>
        /// <param name="endpoint">The custom endpoint for platform API.</param>
        public PlatformClientEnvironment(ISdkEnvironment sdkEnvironment, ISdkConfig sdkConfig, IAuthenticationClientEnvironment authenticationClientEnvironment, String endpoint = null)
        {
            this.SdkEnvironment = sdkEnvironment;
            this.sdkConfig = sdkConfig;
            this.AuthenticationClientEnvironment = authenticationClientEnvironment;
            this.userDefinedApiEndpoint = endpoint;
        }

        /// <summary>
        /// The current SDK environment.
        /// </summary>
        private ISdkEnvironment SdkEnvironment { get; set; }

        /// <summary>
        /// The current authentication client environment.
        /// </summary>
        private IAuthenticationClientEnvironment AuthenticationClientEnvironment { get; set; }

        /// <inheritdoc/>
        public string Endpoint { get {
                if (this.userDefinedApiEndpoint != null)
                    return this.userDefinedApiEndpoint;

                if (!String.IsNullOrEmpty(this.sdkConfig?.PlatformApiEndpoint))
                    return this.sdkConfig.PlatformApiEndpoint;

                var endpoint = this.SdkEnvironment.GetSdkRegistryKeyValueAsString("", ENDPOINT_KEY);
                if (String.IsNullOrEmpty(endpoint))
                    return DEFAULT_BACKEND_URL;
                return endpoint;
            } }

        public string GetPlatformFrontendUrl()
        {
            string backendEndpoint = this.Endpoint;
            return backendEndpoint == DEFAULT_BACKEND_URL ? DEFAULT_FRONTEND_URL : backendEndpoint.Replace("-app", "-wwwcdn.us-east-1");
        }
    }
}
