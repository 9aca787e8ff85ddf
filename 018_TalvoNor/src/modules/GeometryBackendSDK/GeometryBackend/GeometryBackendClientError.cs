using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using System.Net.Http;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Error class for the assortment of geometry backend client errors.
    /// </summary>
    public class GeometryBackendClientError : GeometryBackendError
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public GeometryBackendClientError(string message)
          : base(message) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="httpResponseMessage">The http response message.</param>
        public GeometryBackendClientError(string message, HttpResponseMessage httpResponseMessage)
          : base(message, httpResponseMessage) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="response">The geometry backend error dto.</param>
        public GeometryBackendClientError(GeometryBackendErrorResponseDto response)
          : base(response) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="response">The geometry backend error dto.</param>
        /// <param name="httpResponseMessage">The http response message.</param>
        public GeometryBackendClientError(GeometryBackendErrorResponseDto response, HttpResponseMessage httpResponseMessage)
          : base(response, httpResponseMessage) { }

        /// <summary>
        /// Maps the http response error into a more specific type.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>The <see cref="GeometryBackendClientError"/> specified type.</returns>
        public GeometryBackendClientError MapToSpecificType(IHttpResponse response)
        {
            if (ErrorResponse?.Message?.ToLowerInvariant().Contains("expired") is true)
                return new GeometryBackendTokenExpiredError(ErrorResponse, response.Response);
            if (ErrorResponse?.Message != null && ErrorResponse.Error == "SdSessionGoneError")
                return new GeometryBackendSessionExpiredError(ErrorResponse, response.Response);
            if (ErrorResponse?.Message != null && ErrorResponse.Error == "SdRateLimitErrorGeneric")
                return new GeometryBackendRateLimitExceededError(ErrorResponse, response.Response);
            if (ErrorResponse?.Message != null && ErrorResponse.Error == "SdParameterValidationError")
                return new GeometryBackendSdParameterValidationError(ErrorResponse, response.Response);

            return this;
        }
    }
}
