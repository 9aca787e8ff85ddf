/*
 * Wraps an HttpResponseMessage and reads its body as a stream, a string or JSON, and AsStream
 * unpacks gzip-encoded bodies. ThrowGenericClientAndServerErrors looks at the first digit of the
 * status code. For 4xx and 5xx it tries TryParseJson on the body and builds the caller's exception
 * types through Activator, falling back to a message. The content type and Content-Disposition
 * filename getters turn absent or empty header values into null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using System.Net.Http.Headers;

using ElviDex.Newtonsoft.Json;
using System.IO.Compression;

namespace ElviDex.SDK.Client
{
    /// <summary>
    /// The class <c>HttpResponse</c> is a wrapper of the response of a requests
    /// </summary>
    public class HttpResponse : IHttpResponse
    {
        public HttpResponseMessage Response { get; }

        public HttpResponse(HttpResponseMessage response)
        {
            Response = response;
        }

        /// <summary>
        /// Returns the response body as a stream.
        /// If response body is compressed using gzip, it is decompressed.
        /// </summary>
        /// <returns>A decompressed stream of data.</returns>
        async public Task<Stream> AsStream()
        {
            var stream = await Response.Content.ReadAsStreamAsync();
            // Only a Content-Encoding list containing gzip triggers decompression; any other
            // encoding, or none, returns the raw stream as read.
            if (Response.Content.Headers.ContentEncoding.Contains("gzip")) return Decompress(stream);
            return stream;
        }

        /// <summary>
        /// Decompresses the whole body into memory and rewinds it to position 0 so callers read
        /// from the start. Disposing the gzip stream on return also disposes the source stream.
        /// </summary>
        private static Stream Decompress(Stream data)
        {
            using var decompressionStream = new GZipStream(data, CompressionMode.Decompress);
            var memoryStream = new MemoryStream();

            decompressionStream.CopyTo(memoryStream);

            memoryStream.Seek(0, SeekOrigin.Begin);

            return memoryStream;
        }

        public string? ContentType
        {
            get
            {
                var contentType = Response.Content.Headers.ContentType?.ToString();
                return string.IsNullOrEmpty(contentType) ? null : contentType;
            }
        }

        public string? ContentDispositionFilename
        {
            get
            {
                var contentDisposition = Response.Content.Headers.ContentDisposition;

                // Prefers the extended filename* value over the plain filename. An empty or
                // missing value falls through to the next, so a header with neither gives null.
                return string.IsNullOrEmpty(contentDisposition?.FileNameStar)
                    ? string.IsNullOrEmpty(contentDisposition?.FileName)
                    ? null
                        : contentDisposition.FileName
                    : contentDisposition.FileNameStar;
            }
        }

        async public Task<string> AsString() => await Response.Content.ReadAsStringAsync();
        /// <summary>
        /// Swallows any read or parse failure and returns default. The Exception type argument is
        /// never instantiated because throwing is switched off.
        /// </summary>
        public Task<T?> TryParseJson<T>() => TryParseJson<T, Exception>(false);

        async public Task ThrowGenericClientAndServerErrors<ClientException, ServerException, ErrorResponse>() where ClientException : HttpException<ErrorResponse> where ServerException : HttpException<ErrorResponse>
        {
            // Branches on the first character of the numeric status: 404 becomes "404" and then
            // '4'. 1xx and any other leading digit fall to default and do not throw.
            switch (((int)Response.StatusCode).ToString()[0])
            {
                // 2xx Successful, no error
                case '2':
                case '3':
                    break;
                // 5xx Server Error
                // See if the response body contains an error
                case '5':
                    // A body that fails to parse yields null here rather than throwing, so the
                    // raw-text fallback below runs.
                    ErrorResponse? error5 = await TryParseJson<ErrorResponse>();
                    // The exception types must have constructors taking (ErrorResponse,
                    // HttpResponseMessage) and (string, HttpResponseMessage), because Activator
                    // looks them up by argument types at runtime.
                    if (error5 != null) throw (ServerException)Activator.CreateInstance(typeof(ServerException), error5, Response)!;

                    string text5 = await AsString();
                    throw (ServerException)Activator.CreateInstance(typeof(ServerException), $"Sorry, something went wrong parsing the error response: {text5}", Response)!;
                // 4xx Client Error
                // See if the response body contains an error
                case '4':
                    ErrorResponse? error4 = await TryParseJson<ErrorResponse>();
                    if (error4 != null) throw (ClientException)Activator.CreateInstance(typeof(ClientException), error4, Response)!;

                    throw (ClientException)Activator.CreateInstance(typeof(ClientException), "", Response)!;
                default:
                    break;
            }
        }

        async public Task<T?> TryParseJson<T, TException>(bool throwOnParsingError = true) where TException : Exception
        {
            try
            {
                string content = await AsString();
                return JsonConvert.DeserializeObject<T>(content);
            }
            catch (Exception ex)
            {
                // TException needs a (string, Exception) constructor; the caught exception is kept
                // as its inner exception.
                if (throwOnParsingError) throw (TException)Activator.CreateInstance(typeof(TException), "Error parsing response", ex)!;
                else return default;
            }
        }
    }
}
