/*
 * A GeometryBackendClientError subtype with no added members, so handlers for the base type also
 * catch it. Its four constructors forward a message or an error DTO, optionally with the HTTP
 * response, to the matching base constructors.
 */
using System.Net.Http;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    public class GeometryBackendRateLimitExceededError : GeometryBackendClientError
    {
        public GeometryBackendRateLimitExceededError(string message) : base(message) { }
        public GeometryBackendRateLimitExceededError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }
        public GeometryBackendRateLimitExceededError(GeometryBackendErrorResponseDto response) : base(response) { }
        public GeometryBackendRateLimitExceededError(GeometryBackendErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    }
}
