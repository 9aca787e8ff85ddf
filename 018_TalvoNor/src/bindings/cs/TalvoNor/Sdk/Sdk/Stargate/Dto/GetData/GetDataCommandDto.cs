namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "GetData" command.
    /// </summary>
    public class GetDataCommandDto
    {
        /// <summary>
        /// Target model
        /// </summary>
        public GetDataModelCommandDto Model { get; set; }

        /// <summary>
        /// Target parameter
        /// </summary>
        public GetDataParameterCommandDto Parameter { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Model" part of the command's payload.
    /// </summary>
    public class GetDataModelCommandDto
    {
        /// <summary>
        /// ID of model to export
        /// </summary>
        public string Id { get; set; }
    }
    /// <summary>
    /// Represents the data of the "Parameter" part of the command's payload.
    /// </summary>
    public class GetDataParameterCommandDto
    {
        /// <summary>
        /// Id of the parameter to query
        /// </summary>
        public string Id { get; set; }
    }
}
