namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "BakeData" reply.
    /// </summary>
    public class BakeDataReplyDto
    {
        /// <summary>
        /// Information about the result
        /// </summary>
        public BakeDataInfoReplyDto Info { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Info" part of the reply's payload.
    /// </summary>
    public class BakeDataInfoReplyDto
    {
        /// <summary>
        /// The number of chunks that have been baked
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// The result of the "BakeData" command.
        /// </summary>
        public BakeDataResultEnum Result { get; set; }

        /// <summary>
        /// An optional message, e.g., for displaying warnings
        /// </summary>
        public string Message { get; set; }
    }        
}
