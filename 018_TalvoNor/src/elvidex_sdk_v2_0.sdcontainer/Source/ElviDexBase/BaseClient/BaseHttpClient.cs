/*
 * Builds and sends HTTP requests for the SDK's API clients. Callers collect headers in an
 * HttpHeadersType, which keeps request headers and content headers in separate maps keyed by
 * lowercased name, and wrap any body in an IHttpTransmittable implementation that produces the
 * HttpContent. BaseHttpClient combines method, URI, headers and body into an HttpRequestMessage,
 * sends it through the HttpClient it owns, and wraps the reply in an HttpResponse whatever its
 * status. HttpException carries a failed call's parsed error body of type T and the raw response
 * message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElviDex.SDK.Client
{
    public class HttpHeadersType
    {
        /// <summary>
        /// The two kinds are kept apart because HttpRequestMessage.Headers rejects content headers
        /// such as Content-Type; MakeHttpRequestMessage applies each map to its own header
        /// collection.
        /// </summary>
        private Dictionary<string, string> requestHeaders;
        private Dictionary<string, string> contentHeaders;

        public HttpHeadersType()
        {
            requestHeaders = new Dictionary<string, string>();
            contentHeaders = new Dictionary<string, string>();
        }

        /// <summary>
        /// Stores the value under the lowercased name, so "Authorization" and "authorization" are
        /// one entry and the later value replaces the earlier one. A type other than Request or
        /// Content is ignored, and a null name throws from ToLowerInvariant.
        /// </summary>
        public void Add(string name, string value, HttpHeaderTypeEnum type)
        {
            if (type == HttpHeaderTypeEnum.Request)
                requestHeaders[name.ToLowerInvariant()] = value;
            else if (type == HttpHeaderTypeEnum.Content)
                contentHeaders[name.ToLowerInvariant()] = value;
            
        }

        /// <summary>
        /// Copies content headers first and request headers second; values from other overwrite
        /// entries here that have the same lowercased name.
        /// </summary>
        public void Add(HttpHeadersType other)
        {
            foreach (var header in other.ContentHeaders)
            {
                Add(header.Key, header.Value, HttpHeaderTypeEnum.Content);
            }
            foreach (var header in other.RequestHeaders)
            {
                Add(header.Key, header.Value, HttpHeaderTypeEnum.Request);
            }
        }

        /// <summary>
        /// Matches any casing the caller used, because Add lowercases every name before storing it.
        /// </summary>
        public bool ContainsAuthorizationHeader()
        {
            return requestHeaders.ContainsKey("authorization");
        }

        /// <summary>
        /// Select is deferred, so the sequence reads the dictionary when it is enumerated and
        /// includes headers added after the property was read.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> RequestHeaders
        {
            get
            {
                return requestHeaders.Select((x) => new KeyValuePair<string, string>(x.Key, x.Value));
            }
        }

        public IEnumerable<KeyValuePair<string, string>> ContentHeaders
        {
            get
            {
                return contentHeaders.Select((x) => new KeyValuePair<string, string>(x.Key, x.Value));
            }
        }
    }

    /// <summary>
    /// When built from T, the exception message is T's ToString; a null body passes null to the
    /// base constructor, which then uses the default exception message.
    /// </summary>
    public class HttpException<T> : System.Exception
    {
        public T ErrorResponse { get; }
        public HttpResponseMessage HttpResponseMessage { get; }
        
        public HttpException(string message) : base (message)
        {
        }

        public HttpException(string message, HttpResponseMessage httpResponseMessage) : base (message)
        {
            HttpResponseMessage = httpResponseMessage;
        }
        
        public HttpException(string message, System.Exception innerException) : base (message, innerException)
        {
        }

        public HttpException(T response) : base (response?.ToString())
        {
            ErrorResponse = response;
        }

        public HttpException(T response, HttpResponseMessage httpResponseMessage) : base (response?.ToString())
        {
            ErrorResponse = response;
            HttpResponseMessage = httpResponseMessage;

        }
    }

    /// <summary>
    /// Owns one HttpClient for its whole lifetime; Dispose releases it, after which ApiRequest
    /// cannot send.
    /// </summary>
    public class BaseHttpClient : System.IDisposable
    {
        public BaseHttpClient()
        {
            HttpClient = new HttpClient();
            // GetType returns the runtime type, so a derived client reports the version of the
            // assembly that declares it rather than this base assembly.
            HttpClient.DefaultRequestHeaders.Add("X-ElviDex-BuildVersion", this.GetType().Assembly.GetName().Version.ToString());            
        }
        
        protected virtual HttpClient HttpClient { get; set; }

        /// <summary>
        /// The string must be an absolute URI; new Uri(string) throws UriFormatException for a
        /// relative one.
        /// </summary>
        protected async Task<IHttpResponse> ApiRequest<T>(string uri, RequestType type, HttpHeadersType headers = null, IHttpTransmittable<T> data = null)
        {
            return await ApiRequest(new System.Uri(uri), type, headers, data);
        }

        public async Task<IHttpResponse> ApiRequest<T>(System.Uri uri, RequestType type, HttpHeadersType headers = null, IHttpTransmittable<T> data = null)
        {
            var httpRequestMessage = MakeHttpRequestMessage<T>(uri, type, headers, data);
            // The reply is wrapped without checking the status code; callers such as
            // WebhookApi.PostRequest decide which statuses are errors.
            return new HttpResponse(await HttpClient.SendAsync(httpRequestMessage));
        }

        private HttpRequestMessage MakeHttpRequestMessage<T>(System.Uri uri, RequestType type, HttpHeadersType headers = null, IHttpTransmittable<T> data = null)
        {
            // The enum member name becomes the verb, e.g. RequestType.POST gives the method
            // "POST".
            HttpMethod method = new HttpMethod(type.ToString());
            var requestMessage = new HttpRequestMessage(method, uri);

            if (headers != null)
            {
                foreach (var header in headers.RequestHeaders)
                {
                    requestMessage.Headers.Add(header.Key, header.Value);
                }
            }

            // Content headers are applied only when there is a body, because the request has no
            // Content object otherwise; they are added after ToHttpContent, next to any headers
            // that method already set.
            if (data != null)
            {
                requestMessage.Content = data.ToHttpContent();

                if (headers != null)
                {
                    foreach (var header in headers.ContentHeaders)
                    {
                        requestMessage.Content.Headers.Add(header.Key, header.Value);
                    }
                }
            }

            return requestMessage;
        }

        public void Dispose()
        {
            HttpClient.Dispose();
        }
    }

    /// <summary>
    /// StreamContent reads the stream from its current position when the request is sent and
    /// disposes the stream together with the content.
    /// </summary>
    public class HttpTransmittableStream : IHttpTransmittable<System.IO.Stream>
    {
        public System.IO.Stream Data { get; }
        public string ContentType { get; }
        public string ContentEncoding { get; }

        public HttpTransmittableStream(System.IO.Stream stream)
        {
            Data = stream;
        }

        public HttpTransmittableStream(System.IO.Stream stream, string contentType)
        {
            Data = stream;
            ContentType = contentType;
        }
        
        public HttpTransmittableStream(System.IO.Stream stream, string contentType, string contentEncoding)
        {
            Data = stream;
            ContentType = contentType;
            ContentEncoding = contentEncoding;
        }

        public HttpContent ToHttpContent()
        {
            var streamContent = new StreamContent(Data);
            // MediaTypeHeaderValue takes only a bare media type such as "image/png"; a value
            // carrying parameters such as a charset makes it throw FormatException.
            if (ContentType != null) streamContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(ContentType);
            if (ContentEncoding != null) streamContent.Headers.Add("Content-Encoding", ContentEncoding);
            return streamContent;
        }
    }

    public class HttpTransmittableString : IHttpTransmittable<string>
    {
        public string Data { get; }

        public HttpTransmittableString(string content)
        {
            Data = content;
        }

        public HttpContent ToHttpContent()
        {
            // With UTF-8 and no media type, StringContent sends Content-Type text/plain;
            // charset=utf-8.
            return new StringContent(Data, System.Text.Encoding.UTF8);
        }
    }

    public class HttpTransmittableJson<DTO> : IHttpTransmittable<DTO>
    {
        public DTO Data { get; }
        private Newtonsoft.Json.JsonSerializerSettings settings;

        public HttpTransmittableJson(DTO jsonSerializableObject, Newtonsoft.Json.JsonSerializerSettings _settings = null)
        {
            Data = jsonSerializableObject;
            this.settings = _settings;
        }

        private Newtonsoft.Json.JsonSerializerSettings Settings
        {
            get
            {
                // A null settings argument, as Computation and Export pass, falls back to
                // DefaultSettings.
                return settings ?? DefaultSettings;
            }
        }
        
        public virtual HttpContent ToHttpContent()
        {
            return new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(Data, Newtonsoft.Json.Formatting.None, Settings), System.Text.Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Both settings objects are shared statics, so changing one affects every serializer that
        /// uses it. With DefaultSettings an object with A = 1 and B = null serializes to {"A":1};
        /// with KeepNullSettings it becomes {"A":1,"B":null}.
        /// </summary>
        private static Newtonsoft.Json.JsonSerializerSettings DefaultSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
        };
        /// <summary>
        /// Public so a caller can pass it to the constructor when a null member has to be sent as
        /// JSON null.
        /// </summary>
        public static Newtonsoft.Json.JsonSerializerSettings KeepNullSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            NullValueHandling = Newtonsoft.Json.NullValueHandling.Include
        };
    }
}
