using ElviDex.SDK.GeometryBackend.DTO;
using System;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Sdtf upload result.
    /// </summary>
    public class SdtfUploadResult : ISdtfUploadResult
    {
        /// <summary>
        /// Success flag.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// The returned exception if any occured.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// The <see cref="GeometryBackendAssetDefinitionDto"/> associated with the created asset definition.
        /// </summary>
        public GeometryBackendAssetDefinitionDto Dto { get; set; }

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public SdtfUploadResult() { }
    }
}
