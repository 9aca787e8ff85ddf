using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using System.Net.Http;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Error indicating that parameter validation failed.
    /// </summary>
    public class GeometryBackendSdParameterValidationError : GeometryBackendClientError
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public GeometryBackendSdParameterValidationError(string message)
          : base(message) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="httpResponseMessage">The http response message.</param>
        public GeometryBackendSdParameterValidationError(string message, HttpResponseMessage httpResponseMessage)
          : base(message, httpResponseMessage) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="response">The geometry backend error dto.</param>
        public GeometryBackendSdParameterValidationError(GeometryBackendErrorResponseDto response)
          : base(response) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="response">The geometry backend error dto.</param>
        /// <param name="httpResponseMessage">The http response message.</param>
        public GeometryBackendSdParameterValidationError(GeometryBackendErrorResponseDto response, HttpResponseMessage httpResponseMessage)
          : base(response, httpResponseMessage) { }
    }
}
