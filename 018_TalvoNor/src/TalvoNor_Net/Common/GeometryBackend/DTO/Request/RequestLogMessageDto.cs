namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// A log message request body.
    /// </summary>
    public class RequestLogMessageDto
    {
        /// <summary>
        /// The logging level for the message.
        /// </summary>
        public RequestLogMessageLevelEnum Level { get; set; }

        /// <summary>
        /// The message content.
        /// </summary>
        public string Message { get; set; }
    }
}
