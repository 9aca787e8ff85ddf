namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "PrepareModel" reply.
    /// </summary>
    public class PrepareModelReplyDto
    {
        /// <summary>
        /// Information about the result
        /// </summary>
        public PrepareModelInfoReplyDto Info { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Info" part of the reply's payload.
    /// </summary>
    public class PrepareModelInfoReplyDto
    {
        /// <summary>
        /// An optional message, e.g., for displaying warnings
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The result of the "PrepareModel" command.
        /// </summary>
        public PrepareModelResultEnum Result { get; set; }
    }        
}
