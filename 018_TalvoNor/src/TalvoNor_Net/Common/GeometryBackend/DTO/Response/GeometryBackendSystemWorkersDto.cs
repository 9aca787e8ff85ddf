using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO.Response
{
    /// <summary>
    /// Metadata about a model state's system worker.
    /// </summary>
    public class GeometryBackendSystemWorkersDto
    {
        /// <summary>
        /// The Grasshopper version installed on the worker.
        /// </summary>
        [JsonProperty("grasshopperVersion")]
        public string GrasshopperVersion { get; set; }

        /// <summary>
        /// The installed and allowed plugins.
        /// </summary>
        [JsonProperty("plugins")]
        public GeometryBackendSystemWorkerPluginsDto Plugins { get; set; }

        /// <summary>
        /// The Rhino version installed on the worker.
        /// </summary>
        [JsonProperty("rhinoVersion")]
        public string RhinoVersion { get; set; }

        /// <summary>
        /// The ElviDex SDK version installed on the worker.
        /// </summary>
        [JsonProperty("elviDexVersion")]
        public string ElviDexVersion { get; set; }
    }
}
