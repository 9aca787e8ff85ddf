namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "Status" reply.
    /// </summary>
    public class StatusReplyDto
    {
        /// <summary>
        /// First activity
        /// </summary>
        public long FirstActivity { get; set; }

        /// <summary>
        /// Latest activity
        /// </summary>
        public long LatestActivity { get; set; }
    }        
}
