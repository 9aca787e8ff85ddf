using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// An export definition request body.
    /// </summary>
    public class RequestExportDefinitionDto : Dictionary<string, RequestExportDefinitionPartDto>
    {
    }

    /// <summary>
    /// An export definition metric.
    /// </summary>
    public class RequestExportDefinitionPartDto
    {
        /// <summary>
        /// The display name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("displayname")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Whether this export should be hidden in the definition or not.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// The order for this export.
        /// </summary>
        public int? Order { get; set; }

        /// <summary>
        /// The tooltip.
        /// </summary>
        public string Tooltip { get; set; }
    }
}
