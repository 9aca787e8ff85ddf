using ElviDex.SDK.GeometryBackend.DTO;
using System.Net.Http;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Geometry Backend server errors can have autoamated parsing
    /// to reusult in a more specific type and to contain the details
    /// of the error response.
    /// </summary>
    public class GeometryBackendServerError : GeometryBackendError
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public GeometryBackendServerError(string message)
          : base(message) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="httpResponseMessage">The http response message.</param>
        public GeometryBackendServerError(string message, HttpResponseMessage httpResponseMessage)
          : base(message, httpResponseMessage) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="response">The geometry backend error dto.</param>
        public GeometryBackendServerError(GeometryBackendErrorResponseDto response)
          : base(response) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="response">The geometry backend error dto.</param>
        /// <param name="httpResponseMessage">The http response message.</param>
        public GeometryBackendServerError(GeometryBackendErrorResponseDto response, HttpResponseMessage httpResponseMessage)
          : base(response, httpResponseMessage) { }
    }
}
