namespace ElviDex.SDK.Config.Interfaces
{
    /// <summary>
    /// SDK configuration (see <see cref="SdkConfigSingleton"/>).
    /// </summary>
    public interface ISdkConfig
    {
        /// <summary>
        /// The authentication API endpoint.
        /// </summary>
        string AuthenticationApiEndpoint { get; }

        /// <summary>
        /// The platform API endpoint.
        /// </summary>
        string PlatformApiEndpoint { get; }
    }
}
