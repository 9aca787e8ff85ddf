namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "GetSupportedData" command.
    /// </summary>
    public class GetSupportedDataCommandDto
    {
    }
}
