namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "DummyNoReplyExample" command.
    /// </summary>
    public class DummyNoReplyExampleCommandDto
    {
        /// <summary>
        /// Some text
        /// </summary>
        public string Text { get; set; }
    }
}
