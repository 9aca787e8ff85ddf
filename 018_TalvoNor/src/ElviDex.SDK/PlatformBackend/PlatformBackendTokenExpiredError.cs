/*
 * MapToSpecificType returns this on a 401 whose error message contains "expired" in any letter
 * case. That check runs before the general Unauthorized case.
 */
using System.Net.Http;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

#nullable enable

/// <summary>
/// Deriving from the unauthorized type lets handlers written for that type still catch
/// expired-token errors.
/// </summary>
public class PlatformBackendTokenExpiredError : PlatformBackendClientErrorUnauthorized
{
    public PlatformBackendTokenExpiredError(string message) : base(message)
    {
    }

    public PlatformBackendTokenExpiredError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendTokenExpiredError(ErrorResponseDto response) : base(response)
    {
    }

    public PlatformBackendTokenExpiredError(ErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage)
    {
    }
}
