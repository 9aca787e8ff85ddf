namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "PrepareModel" command.
    /// </summary>
    public class PrepareModelCommandDto
    {
        /// <summary>
        /// Target model
        /// </summary>
        public PrepareModelModelCommandDto Model { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Model" part of the command's payload.
    /// </summary>
    public class PrepareModelModelCommandDto
    {
        /// <summary>
        /// ID of the model to prepare
        /// </summary>
        public string Id { get; set; }
    }
}
