using System.Net;
using System.Net.Http;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

#nullable enable

/// <summary>
/// Represents an error response that could potentially be resolved by taking actions on the client side.
/// This error usually results from requests that are better constructed, or from actions that have to be
/// independently performed on the client side before making the failed call.
/// </summary>
public class PlatformBackendClientError : PlatformBackendError
{
    /// <summary>
    /// MapToSpecificType reads the status only from HttpResponseMessage, and this overload passes
    /// none, so an error built this way maps to itself.
    /// </summary>
    public PlatformBackendClientError(string message) : base(message)
    {
    }

    public PlatformBackendClientError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendClientError(ErrorResponseDto response) : base(response)
    {
    }

    /// <summary>
    /// When mapping, the status comes from this stored message, but the specific error returned
    /// carries the response inside the IHttpResponse argument. The order of checks matters: a 401
    /// whose message mentions "expired" becomes a token-expired error before the plain Unauthorized
    /// case.
    /// </summary>
    public PlatformBackendClientError(ErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage)
    {
    }

    /// <summary>
    /// Gets the most specific error type, e.g. an authorization token expiration, a forbidden action, etc.
    /// </summary>
    /// <returns>The most specific error type for this instance</returns>
    public PlatformBackendClientError MapToSpecificType(IHttpResponse response)
    {
        // Unauthorized, and token has expired
        if (HttpResponseMessage?.StatusCode == HttpStatusCode.Unauthorized)
            if (ErrorResponse?.Error?.Message != null)
                if (ErrorResponse.Error.Message.ToLowerInvariant().Contains("expired"))
                    return new PlatformBackendTokenExpiredError(ErrorResponse, response.Response);

        // Unauthorized
        if (HttpResponseMessage?.StatusCode == HttpStatusCode.Unauthorized)
            return new PlatformBackendClientErrorUnauthorized(ErrorResponse, response.Response);

        // Forbidden
        if (HttpResponseMessage?.StatusCode == HttpStatusCode.Forbidden)
            return new PlatformBackendClientErrorForbidden(ErrorResponse, response.Response);

        // NotFound
        if (HttpResponseMessage?.StatusCode == HttpStatusCode.NotFound)
            return new PlatformBackendClientErrorNotFound(ErrorResponse, response.Response);

        // Default fallback
        return this;
    }
}
