using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.Config.Interfaces;
using ElviDex.SDK.Util;
using System;
using System.IO;

namespace ElviDex.SDK.Config
{
    /// <summary>
    /// SDK configuration, optionally read from a JSON file.
    /// </summary>
    public class SdkConfigSingleton : ISdkConfig
    {
        private const string DEFAULT_FILE = "sdkconfig.json";

        /// <summary>
        /// Reads the configuration from the given path, or from the default file next to the assembly.
        /// </summary>
        /// <param name="path"></param>
        public SdkConfigSingleton(string path = null)
        {
            Setup(path);
        }

        /// <summary>
        /// The authentication API endpoint.
        /// </summary>
        public string AuthenticationApiEndpoint { get; private set; }

        /// <summary>
        /// The platform API endpoint.
        /// </summary>
        public string PlatformApiEndpoint { get; private set; }

        private void Setup(string path = null)
        {
            if (path == null)
            {
                path = Path.Combine(PathUtil.GetAssemblyPath(typeof(SdkConfigSingleton)), DEFAULT_FILE);
            }
            if (File.Exists(path))
            {
                try
                {
                    TempConfig config = JsonConvert.DeserializeObject<TempConfig>(File.ReadAllText(path));
                    if (!string.IsNullOrEmpty(config.PlatformApiEndpoint))
                    {
                        PlatformApiEndpoint = config.PlatformApiEndpoint;
                    }
                    if (!string.IsNullOrEmpty(config.AuthenticationApiEndpoint))
                    {
                        AuthenticationApiEndpoint = config.AuthenticationApiEndpoint;
                    }
                }
                catch (Exception ex)
                {
                    string message = "Exception when reading ElviDex SDK configuration from " + path + ": " + ex.Message;
                    Console.Error.WriteLine(message);
                }
            }
        }

        private class TempConfig : ISdkConfig
        {
            public string AuthenticationApiEndpoint { get; set; }

            public string PlatformApiEndpoint { get; set; }
        }
    }
}
