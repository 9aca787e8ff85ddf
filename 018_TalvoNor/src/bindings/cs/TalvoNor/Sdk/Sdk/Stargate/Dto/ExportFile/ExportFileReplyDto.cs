namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "ExportFile" reply.
    /// </summary>
    public class ExportFileReplyDto
    {
        /// <summary>
        /// Information about the result
        /// </summary>
        public ExportFileInfoReplyDto Info { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Info" part of the reply's payload.
    /// </summary>
    public class ExportFileInfoReplyDto
    {
        /// <summary>
        /// The result of the "ExportFile" command.
        /// </summary>
        public ExportFileResultEnum Result { get; set; }

        /// <summary>
        /// An optional message, e.g., for displaying warnings
        /// </summary>
        public string Message { get; set; }
    }        
}
