using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// A parameter definition request body.
    /// </summary>
    public class RequestParameterDefinitionDto : Dictionary<string, RequestParameterDefinitionPartDto>
    {
    }

    /// <summary>
    /// A parameter definition metric.
    /// </summary>
    public class RequestParameterDefinitionPartDto
    {
        /// <summary>
        /// The display name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("displayname")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Whether this parameter should be hidden in the definition or not.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// The order for this parameter.
        /// </summary>
        public int? Order { get; set; }

        /// <summary>
        /// The tooltip.
        /// </summary>
        public string Tooltip { get; set; }
    }
}
