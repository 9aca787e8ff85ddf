/*
 * Carries a 404 backend error and adds nothing beyond its base. MapToSpecificType returns it only
 * after the Unauthorized and Forbidden checks have failed.
 */
using System.Net.Http;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

#nullable enable

/// <summary>
/// Returned when the backend could not find a requested asset.
/// </summary>
public class PlatformBackendClientErrorNotFound : PlatformBackendClientError
{
    public PlatformBackendClientErrorNotFound(string message) : base(message)
    {
    }

    public PlatformBackendClientErrorNotFound(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendClientErrorNotFound(ErrorResponseDto response) : base(response)
    {
    }

    /// <summary>
    /// MapToSpecificType uses this overload. It passes the same error body as the instance being
    /// mapped, but takes the HttpResponseMessage from its IHttpResponse argument.
    /// </summary>
    public PlatformBackendClientErrorNotFound(ErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage)
    {
    }
}
