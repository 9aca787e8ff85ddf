using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// A file upload request body.
    /// </summary>
    public class RequestFileUploadDto : Dictionary<string, RequestFileUploadPart>
    {
    }

    /// <summary>
    /// A file upload ticket.
    /// </summary>
    public class RequestFileUploadPart
    {
        /// <summary>
        /// The original filename of the file to be uploaded.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("filename")]
        public string Filename { get; set; }

        /// <summary>
        /// The original file format of the file to be uploaded.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("format")]
        public string Format { get; set; }

        /// <summary>
        /// The expected size of the file in bytes.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("size")]
        public long Size { get; set; }
    }
}
