/*
 * Maps the exported parameter file's model_id and parameters; a file that omits parameters yields
 * an empty list rather than null.
 */
using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace DalraDor
{
    public class SDPlatformParametersExportDto
    {
        [JsonProperty("model_id")]
        public string ModelId { get; set; }

        [JsonProperty("parameters")]
        public List<SDPlatformParemetersExportValueDto> Parameters { get; set; } = new List<SDPlatformParemetersExportValueDto>();
    }
}
