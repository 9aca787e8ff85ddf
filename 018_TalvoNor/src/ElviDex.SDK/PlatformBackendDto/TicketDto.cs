using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{

    public class DecryptedTicketDto
    {
        /// <summary>
        /// The model ID
        /// </summary>
        [JsonProperty("model_id")]
        public string ModelId { get; set; }
        /// <summary>
        /// The access domains of the model
        /// </summary>
        [JsonProperty("accessdomains")]
        public List<string> AccessDomains { get; set; }
        /// <summary>
        /// Whether the requestor is the model author
        /// </summary>
        [JsonProperty("author")]
        public bool Author { get; set; }
        /// <summary>
        /// Whether the model is public
        /// </summary>
        [JsonProperty("pub")]
        public bool Pub { get; set; }
        /// <summary>
        /// The ticket type
        /// </summary>
        [JsonProperty("type")]
        public TicketTypeEnum Type { get; set; }
        /// <summary>
        /// Time until which the ticket is valid
        /// </summary>
        [JsonProperty("until")]
        public string Until { get; set; }
        /// <summary>
        /// 0.2.1 - Deprecated: Earlier, the unique model identifier 'guid' was used, now it is 'id'. In order to use the 'id' you have to set 'use_id2' to true.
        /// </summary>
        [JsonProperty("use_id2")]
        public bool UseId2 { get; set; }
    }

    public class DecryptTicketResultDto
    {
        /// <summary>
        /// The ticket model
        /// </summary>
        [JsonProperty("model")]
        public ModelBaseDto Model { get; set; }
        /// <summary>
        /// The ticket
        /// </summary>
        [JsonProperty("ticket")]
        public DecryptedTicketDto Ticket { get; set; }
    }

    public class ModelTicketDto
    {
        /// <summary>
        /// Ticket
        /// </summary>
        [JsonProperty("ticket")]
        public string Ticket { get; set; }
    }

}
