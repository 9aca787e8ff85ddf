using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace ElviDex.SDK.Stargate.DTO
{
    /// <summary>
    /// The payload of the "introduce" message.
    /// </summary>
    class RegisterMessagePayload
    {
        /// <summary>
        /// The auth token of the client
        /// </summary>
        public string AuthToken { get; set; }

        /// <summary>
        /// The name of the client
        /// </summary>
        public string ClientName { get; set; }

        /// <summary>
        /// The version of the client
        /// </summary>
        public string ClientVersion { get; set; }

        /// <summary>
        /// The operating system of the host where the client is running
        /// </summary>
        public string HostOs { get; set; }

        /// <summary>
        /// The name of the host where the client is running
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// The user under whom the client is running
        /// </summary>
        public string HostUser { get; set; }
    }

    /// <summary>
    /// Represents a Stargate message header.
    /// </summary>
    public class StargateMessageHeader
    {
        /// <summary>
        /// The message type.
        /// </summary>
        [JsonProperty("command")]
        [JsonConverter(typeof(StringEnumConverter))]
        public MessageTypeEnum Command { get; set; }

        /// <summary>
        /// List of client IDs to whom this message should be sent.
        /// </summary>
        /// <remarks>
        /// If the list of callback IDs is empty, the message will be sent to all clients with the same auth token as the sender's.
        /// </remarks>
        [JsonProperty("targets")]
        public List<string> Targets { get; set; }
    }

    /// <summary>
    /// Represents the structure of a Stargate message (as it goes to the network)
    /// </summary>
    public class StargateMessage<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StargateMessage{T}"/> class.
        /// </summary>
        public StargateMessage()
        {
            Header = new StargateMessageHeader();
        }

        /// <summary>
        /// The message header.
        /// </summary>
        [JsonProperty("header")]
        public StargateMessageHeader Header { get; set; }

        /// <summary>
        /// The message payload, with the specified type for serialization.
        /// </summary>
        [JsonProperty("payload")]
        public T Payload { get; set; }
    }

    /// <summary>
    /// Represents the message structure, from the client to the Stargate backend service, using the <c>object</c> type for the payload.
    /// </summary>
    public class StargateMessage : StargateMessage<object>
    {

    }

    #region StargateMessagePayload

    #region REGISTER

    /// <summary>
    /// Represents the payload of the "Register Client" reply.
    /// </summary>
    public class RegisterResponse
    {
        /// <summary>
        /// The ID of the client
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Which version of Stargate do they speak
        /// </summary>
        [JsonProperty("version")]
        public string Version { get; set; }
    }

    #endregion

    #region CLIENT

    /// <summary>
    /// Represents the payload of the "Client" message type.
    /// </summary>
    public class ClientModel
    {
        /// <summary>
        /// The ID of the client
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// The type of the client: <c>NODE</c>, <c>FRONTEND</c> or <c>OTHER</c>
        /// </summary>
        [JsonProperty("clientType")]
        public string ClientType { get; set; }

        /// <summary>
        /// The name of the client
        /// </summary>
        [JsonProperty("clientName")]
        public string ClientName { get; set; }

        /// <summary>
        /// The version of the client
        /// </summary>
        [JsonProperty("clientVersion")]
        public string ClientVersion { get; set; }

        /// <summary>
        /// The operating system of the host where the client is running
        /// </summary>
        [JsonProperty("hostOs")]
        public string HostOs { get; set; }

        /// <summary>
        /// The name of the host where the client is running
        /// </summary>
        [JsonProperty("hostName")]
        public string HostName { get; set; }

        /// <summary>
        /// The user under whom the client is running
        /// </summary>
        [JsonProperty("hostUser")]
        public string HostUser { get; set; }
    }

    #endregion

    #endregion
}
