using System.IO;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Sdtf upload data.
    /// </summary>
    public class SdtfUploadData : ISdtfUploadData
    {
        /// <summary>
        /// The data stream of the SDTF.
        /// </summary>
        public Stream Stream { get; set; }

        /// <summary>
        /// The namespace associated with the SDTF.
        /// </summary>
        public string Namespace { get; set; }

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public SdtfUploadData() : this(null, null) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stream">The stream containing the byte content.</param>
        /// <param name="nameSpace">The namespace that should be associated with this SDTF.</param>
        public SdtfUploadData(Stream stream, string nameSpace)
        {
            Stream = stream;
            Namespace = nameSpace;
        }
    }
}
