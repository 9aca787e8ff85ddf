namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents a model for the payload of a command request. 
    /// </summary>
    public class CommandRequestPayload : CommandCommonPayload
    {
        /// <summary>
        /// Id of the client sending the command. This value is added by the Stargate backend service when a command is forwarded.
        /// </summary>
        public string Sender { get; set; }

        /// <summary>
        /// Response settings (null for fire and forget commands)
        /// </summary>
        public CommandResponse Response { get; set; }

        /// <summary>
        /// Command data
        /// </summary>
        public object Data { get; set; }
    }
}
