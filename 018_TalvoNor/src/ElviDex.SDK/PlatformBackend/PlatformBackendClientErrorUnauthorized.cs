/*
 * Carries a 401 backend error whose message does not mention expiry. MapToSpecificType checks for
 * "expired" first and otherwise returns this type.
 */
using System.Net.Http;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

#nullable enable

/// <summary>
/// Because the token-expired error derives from this class, a catch for this class also catches
/// expired-token errors.
/// </summary>
public class PlatformBackendClientErrorUnauthorized : PlatformBackendClientError
{
    public PlatformBackendClientErrorUnauthorized(string message) : base(message)
    {
    }

    public PlatformBackendClientErrorUnauthorized(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendClientErrorUnauthorized(ErrorResponseDto response) : base(response)
    {
    }

    public PlatformBackendClientErrorUnauthorized(ErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage)
    {
    }
}
