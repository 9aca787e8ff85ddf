namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "DummyBatchReplyExample" command.
    /// </summary>
    public class DummyBatchReplyExampleCommandDto
    {
    }
}
