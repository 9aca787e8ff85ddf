/*
 * Defines the exceptions for the authentication backend. The base type binds HttpException to
 * AuthenticationErrorResponseDto as its error body, and a client (4xx) and a server (5xx) subtype
 * derive from it. Every constructor only forwards its arguments to the base. Catching
 * AuthenticationError also catches both subtypes. The two subtypes fit the ClientException and
 * ServerException slots of IHttpResponse.ThrowGenericClientAndServerErrors, with
 * AuthenticationErrorResponseDto as ErrorResponse.
 */
using ElviDex.SDK.Authentication.DTO;
using ElviDex.SDK.Client;
using System;
using System.Net.Http;


namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// Authentication errors can have automated parsing to contain the details of the error response.
    /// </summary>
    public class AuthenticationError : HttpException<AuthenticationErrorResponseDto>
    {
        public AuthenticationError(string message) : base(message) { }

        public AuthenticationError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }

        /// <summary>
        /// Only the base type has an inner-exception constructor. A wrapped failure can be raised
        /// as AuthenticationError but not as either subtype.
        /// </summary>
        public AuthenticationError(string message, Exception innerException) : base(message, innerException) { }

        public AuthenticationError(AuthenticationErrorResponseDto response) : base(response) { }

        public AuthenticationError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    };

    /// <summary>
    /// A 4xx error response from the Authentication Backend.
    /// </summary>
    public class AuthenticationClientError : AuthenticationError
    {
        public AuthenticationClientError(string message) : base(message) { }

        public AuthenticationClientError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }

        /// <summary>
        /// Both subtypes mirror the base constructors that take a message or a DTO, each with or
        /// without the HttpResponseMessage.
        /// </summary>
        public AuthenticationClientError(AuthenticationErrorResponseDto response) : base(response) { }

        public AuthenticationClientError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    };

    /// <summary>
    /// A 5xx error response from the Authentication Backend.
    /// </summary>
    public class AuthenticationServerError : AuthenticationError
    {
        public AuthenticationServerError(string message) : base(message) { }

        public AuthenticationServerError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }

        public AuthenticationServerError(AuthenticationErrorResponseDto response) : base(response) { }

        public AuthenticationServerError(AuthenticationErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
    };
}
