using System.Collections.Generic;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "GetSupportedData" reply.
    /// </summary>
    public class GetSupportedDataReplyDto
    {
        /// <summary>
        /// The supported paramater types for the stateless endpoints.
        /// </summary>
        public List<ParameterTypeEnum> ParameterTypes { get; set; }

        /// <summary>
        /// The supported typehints for the stateless endpoints. 
        /// </summary>
        public List<OutputChunkTypehintEnum> TypeHints { get; set; }

        /// <summary>
        /// The supported content types for the stateless endpoints. 
        /// </summary>
        public List<string> ContentTypes { get; set; }

        /// <summary>
        /// The supported file extensions for the stateless endpoints. 
        /// </summary>
        public List<string> FileExtensions { get; set; }
    }        
}
