/*
 * Marks a backend client error as a forbidden action. PlatformBackendClientError.MapToSpecificType
 * creates it when the stored response status is 403 Forbidden and neither Unauthorized check
 * matched.
 */
using System.Net.Http;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

#nullable enable

public class PlatformBackendClientErrorForbidden : PlatformBackendClientError
{
    public PlatformBackendClientErrorForbidden(string message) : base(message)
    {
    }

    public PlatformBackendClientErrorForbidden(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendClientErrorForbidden(ErrorResponseDto response) : base(response)
    {
    }

    /// <summary>
    /// MapToSpecificType uses this overload, passing the parsed error body and the message taken
    /// from the IHttpResponse it receives.
    /// </summary>
    public PlatformBackendClientErrorForbidden(ErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage)
    {
    }
}
