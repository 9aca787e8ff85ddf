using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// An authorization group request body.
    /// </summary>
    public class RequestAuthorizationGroupDto
    {
        /// <summary>
        /// A list of model IDs for the authorization group.
        /// </summary>
        public List<string> Models { get; set; }
    }
}
