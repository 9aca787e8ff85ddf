/*
 * Holds a string-to-string endpoint map read from the JSON "endpoint" object.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO.Response
{
    public class StargateConfigDto
    {
        [JsonProperty("endpoint")]
        public Dictionary<string, string> Endpoint { get; set; }
    }
}
