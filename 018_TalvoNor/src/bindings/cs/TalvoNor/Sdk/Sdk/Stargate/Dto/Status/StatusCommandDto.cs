namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "Status" command.
    /// </summary>
    public class StatusCommandDto
    {
    }
}
