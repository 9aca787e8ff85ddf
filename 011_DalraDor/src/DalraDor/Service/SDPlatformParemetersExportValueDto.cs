/*
 * One exported entry; Id stays a string so that non-GUID ids can be reported, and Value is untyped
 * JSON.
 */
using ElviDex.Newtonsoft.Json;

namespace DalraDor
{
    public class SDPlatformParemetersExportValueDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public object Value { get; set; }
    }
}
