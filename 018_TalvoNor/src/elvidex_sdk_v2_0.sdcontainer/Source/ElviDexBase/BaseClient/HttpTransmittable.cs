using System.Net.Http;

namespace ElviDex.SDK.Client
{
    /// <summary>
    /// The HTTP methods; the member names are the method names.
    /// </summary>
    public enum RequestType
    {
        GET,
        POST,
        PUT,
        PATCH,
        DELETE
    }

    /// <summary>
    /// Whether a header belongs to the request or to its content.
    /// </summary>
    public enum HttpHeaderTypeEnum
    {
        Request,
        Content
    }

    /// <summary>
    /// Data that can be sent as the body of a request.
    /// </summary>
    public interface IHttpTransmittable<T>
    {
        HttpContent ToHttpContent();
    }

    /// <summary>
    /// A request body without content.
    /// </summary>
    public class HttpTransmittableEmpty : IHttpTransmittable<object>
    {
        public HttpContent ToHttpContent()
        {
            return new ByteArrayContent(new byte[0]);
        }
    }
}
