/*
 * Server-side backend error, a sibling of PlatformBackendClientError under PlatformBackendError.
 */
using System.Net.Http;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

#nullable enable

/// <summary>
/// MapToSpecificType never returns this type, and a catch for client errors will not intercept it.
/// </summary>
public class PlatformBackendServerError : PlatformBackendError
{
    public PlatformBackendServerError(string message) : base(message)
    {
    }

    public PlatformBackendServerError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendServerError(ErrorResponseDto response) : base(response)
    {
    }

    public PlatformBackendServerError(ErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage)
    {
    }
}
