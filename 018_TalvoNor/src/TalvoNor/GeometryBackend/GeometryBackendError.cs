using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using System;
using System.Net.Http;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Geometry Backend client errors can have autoamated parsing
    /// to contain the details of the error response.
    /// </summary>
    public class GeometryBackendError : HttpException<GeometryBackendErrorResponseDto>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        public GeometryBackendError(string message)
          : base(message) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="httpResponseMessage">The http response message.</param>
        public GeometryBackendError(string message, HttpResponseMessage httpResponseMessage)
          : base(message, httpResponseMessage) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message of the exception.</param>
        /// <param name="innerException">The inner exception.</param>
        public GeometryBackendError(string message, Exception innerException)
          : base(message, innerException) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="response">The geometry backend error dto.</param>
        public GeometryBackendError(GeometryBackendErrorResponseDto response)
          : base(response) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="response">The geometry backend error dto.</param>
        /// <param name="httpResponseMessage">The http response message.</param>
        public GeometryBackendError(GeometryBackendErrorResponseDto response, HttpResponseMessage httpResponseMessage)
          : base(response, httpResponseMessage) { }
    }
}
