namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "DummyAckReplyExample" command.
    /// </summary>
    public class DummyAckReplyExampleCommandDto
    {
        /// <summary>
        /// Some text
        /// </summary>
        public string Text { get; set; }
    }
}
