/*
 * Wraps an HttpResponseMessage with readers for its body as a stream, string or parsed JSON,
 * accessors for its content type and file name, and a call that is generic over client and server
 * exception types.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElviDex.SDK.Client
{
    /// <summary>
    /// The response of a request (see <see cref="HttpResponse"/>).
    /// </summary>
    public interface IHttpResponse
    {
        HttpResponseMessage Response { get; }

        string? ContentType { get; }

        string? ContentDispositionFilename { get; }

        Task<Stream> AsStream();

        Task<string> AsString();

        Task<T?> TryParseJson<T>();

        Task<T?> TryParseJson<T, TException>(bool throwOnParsingError = true) where TException : Exception;

        /// <summary>
        /// AuthenticationClientError and AuthenticationServerError meet these constraints, with
        /// AuthenticationErrorResponseDto as ErrorResponse.
        /// </summary>
        Task ThrowGenericClientAndServerErrors<ClientException, ServerException, ErrorResponse>() where ClientException : HttpException<ErrorResponse> where ServerException : HttpException<ErrorResponse>;
    }
}
