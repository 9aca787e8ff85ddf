using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// An exports and outputs request body.
    /// </summary>
    public class RequestExportsAndOutputsDto
    {
        /// <summary>
        /// Constructs a new exports and outputs request.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="exports"></param>
        /// <param name="outputs"></param>
        /// <param name="maxWaitTime"></param>
        public RequestExportsAndOutputsDto(
            IDictionary<string, string> parameters,
            IEnumerable<string> exports,
            IEnumerable<string> outputs,
            int? maxWaitTime = null)
        {
            Parameters = parameters;
            Exports = exports;
            Outputs = outputs;
            MaxWaitTime = maxWaitTime;
        }

        /// <summary>
        /// The parameters.
        /// </summary>
        [JsonProperty("parameters")]
        public IDictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// The export IDs.
        /// </summary>
        [JsonProperty("exports")]
        public IEnumerable<string> Exports { get; set; }

        /// <summary>
        /// The output IDs.
        /// </summary>
        [JsonProperty("outputs")]
        public IEnumerable<string> Outputs { get; set; }

        /// <summary>
        /// The max wait time.
        /// </summary>
        [JsonProperty("max_wait_time")]
        public int? MaxWaitTime { get; set; }
    }
}
