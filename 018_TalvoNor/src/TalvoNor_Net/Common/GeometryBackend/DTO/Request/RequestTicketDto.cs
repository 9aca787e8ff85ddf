using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// A ticket request body.
    /// </summary>
    public class RequestTicketDto
    {
        /// <summary>
        /// Array of access domains.
        /// </summary>
        public List<string> Accessdomains { get; set; }

        /// <summary>
        /// Author ticket.
        /// </summary>
        public bool Author { get; set; }

        /// <summary>
        /// Public ticket.
        /// </summary>
        public bool Pub { get; set; }

        /// <summary>
        /// Valid until timestamp.
        /// </summary>
        public string Until { get; set; }

        /// <summary>
        /// Whether to use ID2 instead of normal ID.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("use_id2")]
        public bool UseId2 { get; set; }

        /// <summary>
        /// The ticket type.
        /// </summary>
        public RequestTicketTypeEnum Type { get; set; }
    }

    /// <summary>
    /// A RequestTicketTypeEnum converter.
    /// </summary>
    public class RequestTicketTypeEnumConverter : Newtonsoft.Json.Converters.StringEnumConverter
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public RequestTicketTypeEnumConverter()
        {
            // Disable integer values.
            AllowIntegerValues = false;
        }

        /// <summary>
        /// Method to read JSON property to JSON reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="objectType"></param>
        /// <param name="existingValue"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch
            {
                return global::ElviDex.SDK.GeometryBackend.DTO.Request.RequestTicketTypeEnum.Unknown;
            }
        }
    }
}
