namespace ElviDex.SDK.Stargate.Validators
{
    /// <summary>
    /// Provides methods to validate payloads of stargate messages.
    /// </summary>
    public class CommandPayloadValidator : BaseCommandPayloadValidator
    {
        private static string schemaCommandRequestPayload = @"{
              type: 'object',
                properties: {
                    // This property is added by the Stargate backend service when a command is forwarded.
                    sender: { type: 'string' , required: true },
                    response: {
                        type: [ 'object', 'null'],
                        properties: {
                            type: { enum: ['ACK', 'BATCH'], required: true },
                            topic: { type: 'string', required: true  },
                        },
                        additionalProperties: true,
                    },
                    command: { type: 'string', required: true  },
                    data: { type: 'object', additionalProperties: true, required: true  },
                },
                additionalProperties: true,
            }";

        private static string schemaCommandOkReplayPayload = @"{
              type: 'object',
                properties: {
                    // This property is added by the Stargate backend service when a command is forwarded.
                    sender: { type: 'string' , required: true },
                    response: {
                        required: true, 
                        type: [ 'object' ],
                        properties: {
                            type: { enum: ['REPLY'], required: true },
                            topic: { type: 'string', required: true  },
                        },
                        additionalProperties: true,
                    },
                    command: { type: 'string', required: true  },
                    data: { type: 'object', additionalProperties: true, required: true  },
                },
                additionalProperties: true,
            }";

        private static string schemaCommandErrorReplyPayload = @"{
              type: 'object',
                properties: {
                    // This property is added by the Stargate backend service when a command is forwarded.
                    sender: { type: 'string' , required: true },
                    response: {
                        required: true, 
                        type: [ 'object' ],
                        properties: {
                            type: { enum: ['REPLY'], required: true },
                            topic: { type: 'string', required: true  },
                        },
                        additionalProperties: true,
                    },
                    command: { type: 'string', required: true  },
                    error: { 
                        type: 'object', 
                        additionalProperties: true, 
                        required: true,
                        properties: {
                            message: { type: 'string', required: true  },
                        },
                    },
                },
                additionalProperties: true,
            }";

        #region Validators

        /// <summary>
        /// Validates the provided data if it is a message conforming to the stargate command payload format.
        /// </summary>
        /// <param name="data">Data to be validated as command dto</param>
        /// <returns><c>true</c> if valid; <c>false</c> if not</returns>
        public static bool IsCommandRequestPayload(object data)
        {
            return Validate(data, schemaCommandRequestPayload);
        }

        /// <summary>
        /// Validates the provided data as a reply-command dto for an acknowledged command.
        /// </summary>
        /// <param name="data">Data to be validated as reply-command dto for an acknowledged command</param>
        /// <returns><c>true</c> if valid; <c>false</c> if not</returns>
        public static bool IsCommandOkReplyPayload(object data)
        {
            return Validate(data, schemaCommandOkReplayPayload);
        }

        /// <summary>
        /// Validates the provided data as a reply-command containing an error.
        /// </summary>
        /// <param name="data">Data to be validated as as a reply-command containing an error</param>
        /// <returns><c>true</c> if valid; <c>false</c> if not</returns>
        public static bool IsCommandErrorReplyPayload(object data)
        {
            return Validate(data, schemaCommandErrorReplyPayload);
        }
        #endregion
    }
};
