namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Provides properties commmon for payloads of command messages.
    /// </summary>
    public class CommandCommonPayload
    {
        /// <summary>
        /// The command identifier of the message for which this particular message is a reply.
        /// </summary>
        public string Command { get; set; }
    }
}
