namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// An SDTF file upload ticket.
    /// </summary>
    public class RequestSdtfUploadPartDto
    {
        /// <summary>
        /// The HTTP Content-Encoding for the file content.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("content_encoding")]
        public string ContentEncoding { get; set; }

        /// <summary>
        /// The expected size of the file in bytes.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("content_length")]
        public long ContentLength { get; set; }

        /// <summary>
        /// The HTTP Content-Type header for the file content.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("content_type")]
        public RequestSdtfUploadPartTypeEnum ContentType { get; set; }

        /// <summary>
        /// The namespace of the SDTF archive to be uploaded.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("namespace")]
        public string Namespace { get; set; }
    }

    /// <summary>
    /// A RequestSdtfUploadPartTypeEnum converter.
    /// </summary>
    public class RequestSdtfUploadPartTypeEnumConverter : Newtonsoft.Json.Converters.StringEnumConverter
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public RequestSdtfUploadPartTypeEnumConverter()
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
                return global::ElviDex.SDK.GeometryBackend.DTO.Request.RequestSdtfUploadPartTypeEnum.Unknown;
            }
        }
    }
}
