using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Serialization;
using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using System.IO;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources
{
    /// <summary>
    /// Base API implementation for resource implementation of the Geometry Backend API.
    /// </summary>
    internal class GeometryBackendBaseApi : GeometryBackendClientBase
    {
        private readonly JsonSerializerSettings jsonSerializerSettings;

        /// <summary>
        /// Model View Url to which the backend should connect to.
        /// </summary>
        private string ModelViewUrl { get; }

        /// <summary>
        /// Token to use for API access.
        /// </summary>
        private string Token { get; }

        #region methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modelViewUrl">The Geometry Backend model view url.</param>
        /// <param name="token">The ticket to use for API access.</param>
        internal GeometryBackendBaseApi(string modelViewUrl, string token)
        {
            ModelViewUrl = modelViewUrl.EndsWith("/") ? modelViewUrl.Substring(0, modelViewUrl.Length - 1) : modelViewUrl;
            Token = token;

            jsonSerializerSettings = new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore
            };
        }

        /// <summary>
        /// Builds the request uri for the given path.
        /// </summary>
        /// <param name="path">The path of the route to request. Can be absolute or relative.</param>
        private string MakeRequestUri(string path)
        {
            if (path.StartsWith("http://") || path.StartsWith("https://"))
            {
                return path;
            }

            if (path.StartsWith(ModelViewUrl))
            {
                return path;
            }

            var prefixSlash = path.StartsWith("/") ? "" : "/";
            return ModelViewUrl + "/api/v2" + prefixSlash + path;
        }

        /// <summary>
        /// Makes the POST request and parses the result into a specified DTO.
        /// </summary>
        /// <typeparam name="Tresponse">The type of the response.</typeparam>
        /// <typeparam name="Trequest">The type of the request.</typeparam>
        /// <param name="path">The path of the route to request. Can be absolute or relative.</param>
        /// <param name="headers">Any headers to include with the request that are needed for specific endpoints.</param>
        /// <param name="data">The data as string.</param>
        internal async Task<Tresponse> Post<Tresponse, Trequest>(string path, HttpHeadersType headers = null, Trequest data = null) where Trequest : class
        {
            return await GenericGeometryBackendRequest<Tresponse, Trequest>(MakeRequestUri(path), RequestType.POST, Token, headers, data == null ? null : new HttpTransmittableJson<Trequest>(data, jsonSerializerSettings));
        }

        /// <summary>
        /// Makes the POST request and parses the result into a specified DTO.
        /// </summary>
        /// <typeparam name="Tresponse">The type of the response.</typeparam>
        /// <param name="path">The path of the route to request. Can be absolute or relative.</param>
        /// <param name="headers">Any headers to include with the request that are needed for specific endpoints.</param>
        /// <param name="data">The data as stream.</param>
        internal async Task<Tresponse> Post<Tresponse>(string path, HttpHeadersType headers, Stream data)
        {
            var transmittable = new HttpTransmittableStream(data);
            return await GenericGeometryBackendRequest<Tresponse, Stream>(MakeRequestUri(path), RequestType.POST, Token, headers, transmittable);
        }

        /// <summary>
        /// Makes the POST request and parses the result into a specified DTO.
        /// </summary>
        /// <typeparam name="TResult">The resulting type of the request.</typeparam>
        /// <param name="path">The path of the route to request. Can be absolute or relative.</param>
        /// <param name="headers">Any headers to include with the request that are needed for specific endpoints.</param>
        internal Task<TResult> Post<TResult>(string path, HttpHeadersType headers = null)
        {
            return Post<TResult, object>(path, headers);
        }

        /// <summary>
        /// Makes the PUT request and parses the result into an asset DTO.
        /// </summary>
        /// <typeparam name="Tresponse">The type of the response.</typeparam>
        /// <typeparam name="Trequest">The type of the request.</typeparam>
        /// <param name="path">The path of the route to request. Can be absolute or relative.</param>
        /// <param name="headers">Any headers to include with the request that are needed for specific endpoints.</param>
        /// <param name="data">The data to transmit as a body.</param>
        internal async Task<Tresponse> Put<Tresponse, Trequest>(string path, HttpHeadersType headers = null, Trequest data = null) where Trequest : class
        {
            return await GenericGeometryBackendRequest<Tresponse, Trequest>(MakeRequestUri(path), RequestType.PUT, Token, headers, data == null ? null : new HttpTransmittableJson<Trequest>(data, jsonSerializerSettings));
        }

        /// <summary>
        /// Makes the PATCH request and parses the result into an asset DTO.
        /// </summary>
        /// <typeparam name="Tresponse">The type of the response.</typeparam>
        /// <typeparam name="Trequest">The type of the request.</typeparam>
        /// <param name="path">The path of the route to request. Can be absolute or relative.</param>
        /// <param name="headers">Any headers to include with the request that are needed for specific endpoints.</param>
        /// <param name="data">The data to transmit as a body.</param>
        internal async Task<Tresponse> Patch<Tresponse, Trequest>(string path, HttpHeadersType headers = null, Trequest data = null) where Trequest : class
        {
            return await GenericGeometryBackendRequest<Tresponse, Trequest>(MakeRequestUri(path), RequestType.PATCH, Token, headers, data == null ? null : new HttpTransmittableJson<Trequest>(data, jsonSerializerSettings));
        }

        /// <summary>
        /// Makes the GET request and parses the result into a specified DTO.
        /// </summary>
        /// <typeparam name="Tresponse">The type of the response.</typeparam>
        /// <param name="path">The path of the route to request. Can be absolute or relative.</param>
        /// <param name="headers">Any headers to include with the request that are needed for specific endpoints.</param>
        internal async Task<Tresponse> Get<Tresponse>(string path, HttpHeadersType headers)
        {
            return await GenericGeometryBackendRequest<Tresponse, EmptyGeometryBackendRequestDto>(MakeRequestUri(path), RequestType.GET, Token, headers);
        }

        /// <summary>
        /// Makes the GET request and parses the result into a specified DTO.
        /// </summary>
        /// <typeparam name="Tresponse">The type of the response.</typeparam>
        /// <param name="path">The path of the route to request. Can be absolute or relative.</param>
        internal async Task<Tresponse> Get<Tresponse>(string path)
        {
            return await GenericGeometryBackendRequest<Tresponse, EmptyGeometryBackendRequestDto>(MakeRequestUri(path), RequestType.GET, Token);
        }

        /// <summary>
        /// Gets the http response as stream.
        /// </summary>
        /// <param name="path">The path of the route to request. Can be absolute or relative.</param>
        internal async Task<Stream> GetStream(string path)
        {
            var requestUri = MakeRequestUri(path);
            HttpHeadersType headers = new HttpHeadersType();
            if (requestUri.StartsWith(ModelViewUrl))
                headers.Add("Authorization", $"Bearer {Token}", HttpHeaderTypeEnum.Request);
            var response = await ApiRequest<EmptyGeometryBackendRequestDto>(requestUri, RequestType.GET, headers);
            return await response.AsStream();
        }

        /// <summary>
        /// Makes the DELETE request and parses the result into a specified DTO.
        /// </summary>
        /// <typeparam name="Tresponse">The type of the response.</typeparam>
        /// <param name="path">The path of the route to request. Can be absolute or relative.</param>
        internal async Task<Tresponse> Delete<Tresponse>(string path)
        {
            return await GenericGeometryBackendRequest<Tresponse, EmptyGeometryBackendRequestDto>(MakeRequestUri(path), RequestType.DELETE, Token);
        }
        #endregion
    }
}
