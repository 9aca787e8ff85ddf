using ElviDex.SDK.GeometryBackend.DTO;
using System.Net.Http;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Error indicating the token is expired.
    /// </summary>
    public class GeometryBackendTokenExpiredError : GeometryBackendClientError
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public GeometryBackendTokenExpiredError(string message)
          : base(message) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="httpResponseMessage">The http response message.</param>
        public GeometryBackendTokenExpiredError(string message, HttpResponseMessage httpResponseMessage)
          : base(message, httpResponseMessage) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="response">The geometry backend error dto.</param>
        public GeometryBackendTokenExpiredError(GeometryBackendErrorResponseDto response)
          : base(response) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="response">The geometry backend error dto.</param>
        /// <param name="httpResponseMessage">The http response message.</param>
        public GeometryBackendTokenExpiredError(GeometryBackendErrorResponseDto response, HttpResponseMessage httpResponseMessage)
          : base(response, httpResponseMessage) { }
    }
}
