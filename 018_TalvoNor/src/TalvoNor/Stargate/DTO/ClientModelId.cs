using ElviDex.SDK.Stargate;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.Stargate.DTO
{
    /// <summary>
    /// DTO for client model ID
    /// </summary>
    public class ClientModelId
    {
        /// <summary>
        /// Gets or sets the Source Client ID.
        /// </summary>
        /// <value>
        /// Source Client ID
        /// </value>
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
