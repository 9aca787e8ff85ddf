using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// A cache request body.
    /// </summary>
    public class RequestCacheDto : Dictionary<string, string>
    {
    }
}
