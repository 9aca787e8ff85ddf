using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;

namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the reply settings of a command.
    /// </summary>
    public class CommandResponse
    {
        /// <summary>
        /// Type of reply sent, 'ACK' for single reply (only after completion of command) and 'BATCH' for multiple status updates and a final reply.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public CommandResponseType Type { get; set; }

        /// <summary>
        /// Topic to bind to, to allow reply to the command.
        /// </summary>
        public string Topic { get; set; }
    }
}
