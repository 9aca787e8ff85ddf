using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    /// <summary>
    /// A customization request body.
    /// </summary>
    public class RequestCustomizationDto : Dictionary<string, string>
    {
    }
}
