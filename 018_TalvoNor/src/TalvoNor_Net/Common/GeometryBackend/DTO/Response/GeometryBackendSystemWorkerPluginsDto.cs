using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO.Response
{
    /// <summary>
    /// The installed and allowed plugins on a model state worker.
    /// </summary>
    public class GeometryBackendSystemWorkerPluginsDto
    {
        /// <summary>
        /// The library files installed from the plugins directory.
        /// </summary>
        [JsonProperty("installed")]
        public System.Collections.Generic.IEnumerable<GeometryBackendSystemWorkerPluginInstalledDto> Installed { get; set; }
        
        /// <summary>
        /// The allowed plugins on the worker as specified by the annotation.
        /// </summary>
        [JsonProperty("allowed")]
        public System.Collections.Generic.IEnumerable<GeometryBackendSystemWorkerPluginAllowedDto> Allowed { get; set; }

        /// <summary>
        /// Installed but not allowed plugins.
        /// </summary>
        [JsonProperty("inconsistent")]
        public System.Collections.Generic.IEnumerable<string> Inconsistent { get; set; }
    }
}
