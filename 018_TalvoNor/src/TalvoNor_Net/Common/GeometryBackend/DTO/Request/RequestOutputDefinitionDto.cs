using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// An output definition request body.
    /// </summary>
    public class RequestOutputDefinitionDto : Dictionary<string, RequestOutputDefinitionPartDto>
    {
    }

    /// <summary>
    /// An output definition metric.
    /// </summary>
    public class RequestOutputDefinitionPartDto
    {
        /// <summary>
        /// The display name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("displayname")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Whether this output should be hidden in the definition or not.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// The order for this output.
        /// </summary>
        public int? Order { get; set; }

        /// <summary>
        /// The tooltip.
        /// </summary>
        public string Tooltip { get; set; }

        /// <summary>
        /// The list of chunk definitions for this output.
        /// </summary>
        public List<RequestOutputDefinitionChunkDto> Chunks { get; set; }
    }

    /// <summary>
    /// An output chunk definition.
    /// </summary>
    public class RequestOutputDefinitionChunkDto
    {
        /// <summary>
        /// The ID of the output.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Whether this chunk should be hidden in the definition or not.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("hidden")]
        public bool Hidden { get; set; }

        /// <summary>
        /// The display name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("displayname")]
        public string DisplayName { get; set; }
    }
}
