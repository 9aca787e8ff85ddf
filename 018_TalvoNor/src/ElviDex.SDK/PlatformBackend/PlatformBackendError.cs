/*
 * Root of the backend error hierarchy: both the client and server error types derive from it. It
 * specializes HttpException with ErrorResponseDto as the error body type.
 */
using System;
using System.Net.Http;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

#nullable enable

public class PlatformBackendError : HttpException<ErrorResponseDto>
{
    public PlatformBackendError(string message) : base(message)
    {
    }

    public PlatformBackendError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage)
    {
    }

    /// <summary>
    /// Only this class offers an inner-exception constructor; the derived types cannot wrap another
    /// exception.
    /// </summary>
    public PlatformBackendError(string message, Exception innerException) : base(message, innerException)
    {
    }

    public PlatformBackendError(ErrorResponseDto response) : base(response)
    {
    }

    public PlatformBackendError(ErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage)
    {
    }
}
