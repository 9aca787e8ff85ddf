using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// An export request body.
    /// </summary>
    public class RequestExportDto
    {
        /// <summary>
        /// Constructs a new export request.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="exportId"></param>
        /// <param name="maxWaitTime"></param>
        public RequestExportDto(IDictionary<string, string> parameters, string exportId, int? maxWaitTime = null)
        {
            Parameters = parameters;
            Exports = new RequestExportExportsDto(exportId);
            MaxWaitTime = maxWaitTime;
        }

        /// <summary>
        /// The parameters.
        /// </summary>
        [JsonProperty("parameters")]
        public IDictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// The export ID.
        /// </summary>
        [JsonProperty("exports")]
        public RequestExportExportsDto Exports { get; set; }

        /// <summary>
        /// The max wait time.
        /// </summary>
        [JsonProperty("max_wait_time")]
        public int? MaxWaitTime { get; set; }
    }

    /// <summary>
    /// An export ID body request part.
    /// </summary>
    public class RequestExportExportsDto
    {
        /// <summary>
        /// Constructs a new export exports definition.
        /// </summary>
        /// <param name="id"></param>
        public RequestExportExportsDto(string id)
        {
            Id = id;
        }

        /// <summary>
        /// The export ID.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
