using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO.Response
{
    /// <summary>
    /// A plugin library file installed from the plugins directory.
    /// </summary>
    public class GeometryBackendSystemWorkerPluginInstalledDto
    {
        /// <summary>
        /// The plugin ID.
        /// </summary>        
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// The name of the library file (without extension); also the name of the folder where it is installed.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The version of the plugin.
        /// </summary>
        [JsonProperty("version")]
        public string Version { get; set; }

        /// <summary>
        /// The name of the author of the plugin.
        /// </summary>        
        [JsonProperty("authorName")]
        public string AuthorName { get; set; }
        
        /// <summary>
        /// The contact info of the author of the plugin.
        /// </summary>
        [JsonProperty("authorContact")]
        public string AuthorContact { get; set; }

        /// <summary>
        /// The description of the plugin.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// The version of the loaded .NET assembly.
        /// </summary>
        [JsonProperty("assemblyVersion")]
        public string AssemblyVersion { get; set; }

        /// <summary>
        /// The full name (unique ID) of the loaded .NET assembly.
        /// </summary>
        [JsonProperty("assemblyFullName")]
        public string AssemblyFullName { get; set; }

        /// <summary>
        /// Whether the plugin is a core library (required for GH 1.x).
        /// </summary>
        [JsonProperty("isCoreLibrary")]
        public bool IsCoreLibrary { get; set; }

        /// <summary>
        /// The license and open source info.
        /// </summary>
        [JsonProperty("license")]
        public LibraryLicense License { get; set; }

        /// <summary>
        /// The mechanism by which the library is loaded.
        /// </summary>
        [JsonProperty("loadingMechanism")]
        public LoadingMechanism LoadingMechanism { get; set; }

        /// <summary>
        /// The absolute path of the loaded assembly.
        /// </summary>
        [JsonProperty("location")]
        public string Location { get; set; }
    }
}
