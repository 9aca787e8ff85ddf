using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.Util;

namespace ElviDex.SDK.PlatformBackend
{
    #region Http Client
    internal class PlatformHttpClient : BaseHttpClient
    {
        #region Constructor & properties

        public PlatformHttpClient(IAuthenticationClient authenticationClient, IPlatformClientEnvironment platformClientEnvironment)
        {
            AuthenticationClient = authenticationClient;
            PlatformClientEnvironment = platformClientEnvironment;

            // set the client ID header for all requests
            HttpClient.DefaultRequestHeaders.Add("X-ElviDex-Client", AuthenticationClient.ClientId);
        }

        public IPlatformClientEnvironment PlatformClientEnvironment { get; set; }

        public IAuthenticationClient AuthenticationClient { get; set; }

        private string BaseRequestUri
        {
            get { return PlatformClientEnvironment.Endpoint + "/api/v1"; }
        }

        private string MakeRequestUri(string postfix)
        {
            // Every platform backend api call starts with the same base url
            // we need to ensure there is a "/" between the base url and the rest of the url
            var startWithSlash = postfix.StartsWith("/") ? "" : "/";
            return BaseRequestUri + startWithSlash + postfix;
        }

        #endregion

        #region Generic Platform calls

        /// <summary>
        /// Do the actual request
        /// In case the url requires the use of a token, add it. See the includeToken parameter
        /// </summary>
        /// <param name="url">url of the rest api</param>
        /// <param name="type">request type: GET, POST, PATCH etc.</param>
        /// <param name="headers">optional headers</param>
        /// <param name="data">optional http body. Can be null</param>
        /// <param name="includeToken">Should the request include a session token</param>
        /// <typeparam name="T">The type which is included in the passed HttpTransmittable</typeparam>
        /// <returns>returns the response</returns>
        private async Task<IHttpResponse> GenericPlatformRequest<T>(string url, RequestType type, HttpHeadersType headers = null, IHttpTransmittable<T> data = null, bool includeToken = true)
        {
            // In case the url requires a token
            if (includeToken)
            {
                // and the headers don't include a token itself (the caller would have added it)
                if (headers == null || !headers.ContainsAuthorizationHeader())
                {
                    // Add the authorization headers, which has the session token
                    var headersWithToken = new HttpHeadersType();
                    if (headers != null)
                    {
                        headersWithToken.Add(headers);
                    }
                    headersWithToken.Add("Authorization", "Bearer " + await AuthenticationClient.GetAccessToken(), HttpHeaderTypeEnum.Request);

                    // overwrite the headers
                    headers = headersWithToken;
                }
            }

            // do the actual call
            var response = await ApiRequest(url, type, headers, data);

            // check for platform client & server errors
            try
            {
                await response.ThrowGenericClientAndServerErrors<PlatformBackendClientError, PlatformBackendServerError, ErrorResponseDto>();
            }
            catch (PlatformBackendClientError e)
            {
                // see if we can convert it to a more sophisticated error
                var mappedE=e.MapToSpecificType(response);
                if (mappedE != e)
                {
                    throw mappedE;
                }
                else
                {
                    throw;
                }
            }
            catch
            {
                throw;
            }
            
            return response;
        }

        /// <summary>
        /// Does the same as GenericPlatformRequest, but additionally in case of the "platform token" being expired
        /// Retries the call, after refreshing the session token
        /// </summary>
        /// <param name="url">url of the rest api</param>
        /// <param name="type">request type: GET, POST, PATCH etc.</param>
        /// <param name="headers">optional headers</param>
        /// <param name="data">optional http body. Can be null</param>
        /// <param name="includeToken">Should the request include a session token</param>
        /// <typeparam name="T">The type which is included in the passed HttpTransmittable</typeparam>
        /// <returns>returns the response</returns>
        public async Task<IHttpResponse> GenericPlatformRequestRetryOnTokenExpired<T>(string url, RequestType type, HttpHeadersType headers = null, IHttpTransmittable<T> data = null, bool includeToken = true)
        {
            try
            {
                return await GenericPlatformRequest(url, type, headers, data, includeToken);
            }
            catch (PlatformBackendTokenExpiredError e)
            {
                // try refreshing the token (if the session was still valid)
                try
                {
                    await AuthenticationClient.RefreshToken();
                }
                catch
                {
                    // in case the session was no longer valid, re-throw the error
                    throw e;
                }

                // retry the request
                return await GenericPlatformRequest(url, type, headers, data, includeToken);
            }
        }
        
        /// <summary>
        /// Does a GET request to a url without any request data
        /// </summary>
        /// <param name="routePostFix">url</param>
        /// <param name="includeToken">Should the request include a session token</param>
        /// <returns>returns the parsed GetResponseDto</returns>
        public async Task<GetResponseDto<T>> GenericPlatformGetRequest<T>(string routePostFix, bool includeToken = true)
        {
            IHttpResponse response = await GenericPlatformRequestRetryOnTokenExpired<EmptyRequestDto>(MakeRequestUri(routePostFix), RequestType.GET, null, null, includeToken);
            var r = await response.TryParseJson<GetResponseDto<T>, PlatformBackendError>();
            return r;
        }






        /// <summary>
        /// Does a POST request to an url. Expects the given type to match with the response.
        /// </summary>
        /// <param name="routePostFix">url</param>
        /// <param name="includeToken">Should the request include a session token</param>
        /// <returns>returns the parsed QueryResponseDto</returns>
        public async Task<QueryResponseDto<T>> GenericPlatformQueryRequest<T>(string routePostFix, IHttpTransmittable<GenericQueryDto> transmittable, bool includeToken = true)
        {
            var url = MakeRequestUri(routePostFix);
            var response = await GenericPlatformRequestRetryOnTokenExpired(url, RequestType.POST, null, transmittable, includeToken);
            var r = await response.TryParseJson<QueryResponseDto<T>, PlatformBackendError>();
            return r;
        }





        /// <summary>
        /// Does a PATCH request to an url with an HttpTransmittable. Expects the given Tresponse type to match with the response.
        /// </summary>
        /// <param name="routePostFix">url</param>
        /// <param name="transmittable">transmittable</param>
        /// <param name="includeToken">Should the request include a session token</param>
        /// <typeparam name="Tresponse">the type of the response</typeparam>
        /// <returns>returns the parsed PatchResponseDto</returns>
        public async Task<PatchResponseDto<Tresponse>> GenericPlatformPatchRequest<Tresponse, Trequest>(string routePostFix, IHttpTransmittable<Trequest> transmittable, bool includeToken = true)
        {
            var response = await GenericPlatformRequestRetryOnTokenExpired(MakeRequestUri(routePostFix), RequestType.PATCH, data: transmittable, includeToken: includeToken);
            var r = await response.TryParseJson<PatchResponseDto<Tresponse>, PlatformBackendError>();
            return r;
        }

        /// <summary>
        /// Does a PATCH request to an url which does not expect some body data
        /// </summary>
        /// <param name="routePostFix">url</param>
        /// <param name="includeToken">Should the request include a session token</param>
        /// <typeparam name="Tresponse">the type of the response</typeparam>
        /// <returns>returns the parsed PatchResponseDto</returns>
        public async Task<PatchResponseDto<Tresponse>> EmptyPlatformPatchRequest<Tresponse>(string routePostFix, bool includeToken = true)
        {
            var response = await GenericPlatformRequestRetryOnTokenExpired<object>(MakeRequestUri(routePostFix), RequestType.PATCH, null, new HttpTransmittableEmpty(), includeToken);
            var r = await response.TryParseJson<PatchResponseDto<Tresponse>, PlatformBackendError>();
            return r;
        }





        /// <summary>
        /// Does a POST request to an url. Expects the given type to match with the response.
        /// </summary>
        /// <param name="routePostFix">url</param>
        /// <param name="transmittable">transmittable</param>
        /// <param name="includeToken">Should the request include a session token</param>
        /// <typeparam name="Tresponse">the type of the response</typeparam>
        /// <returns>returns the parsed CreateResponseDto</returns>
        public async Task<CreateResponseDto<Tresponse>> GenericPlatformCreateRequest<Tresponse, Trequest>(string routePostFix, IHttpTransmittable<Trequest> transmittable, bool includeToken = true)
        {
            var url = MakeRequestUri(routePostFix);
            var response = await GenericPlatformRequestRetryOnTokenExpired(url, RequestType.POST, null, transmittable, includeToken);
            var r = await response.TryParseJson<CreateResponseDto<Tresponse>, PlatformBackendError>();
            return r;
        }


        /// <summary>
        /// Does a POST request to an url. Doesn't expect any request data
        /// </summary>
        /// <param name="routePostFix">url</param>
        /// <param name="includeToken">Should the request include a session token</param>
        /// <returns>returns the parsed PostResponseDto</returns>
        internal async Task<PostResponseDto> GenericPlatformPostRequest(string routePostFix, bool includeToken = true)
        {
            IHttpResponse response = await GenericPlatformRequestRetryOnTokenExpired<object>(MakeRequestUri(routePostFix), RequestType.POST, null,
                null, includeToken);
            PostResponseDto r = await response.TryParseJson<PostResponseDto, PlatformBackendError>();
            return r;
        }

        /// <summary>
        /// Does a POST request to an url. Passes an object which is HTTP transmittable and does not expect any response data
        /// </summary>
        /// <param name="routePostFix">url</param>
        /// <param name="httpData">Transmittable data</param>
        /// <param name="includeToken">Should the request include a session token</param>
        /// <returns>returns the parsed PostResponseDto</returns>
        internal async Task<PostResponseDto> GenericPlatformPostRequest(string routePostFix, IHttpTransmittable<object> httpData, bool includeToken = true)
        {
            IHttpResponse response = await GenericPlatformRequestRetryOnTokenExpired(MakeRequestUri(routePostFix), RequestType.POST, null,
                httpData, includeToken);
            PostResponseDto r = await response.TryParseJson<PostResponseDto, PlatformBackendError>();
            return r;
        }

        /// <summary>
        /// Does a POST request to an url. Passes an object which is HTTP transmittable and expects an expected type as response
        /// </summary>
        /// <param name="routePostFix">url</param>
        /// <param name="httpData">Transmittable data</param>
        /// <param name="includeToken">Should the request include a session token</param>
        /// <typeparam name="Tresponse">the type of the response</typeparam>
        /// <returns>returns the parsed CreateResponseDto</returns>
        internal async Task<CreateResponseDto<Tresponse>> GenericPlatformPostRequest<Tresponse, Trequest>(string routePostFix, IHttpTransmittable<Trequest> httpData, bool includeToken = true)
        {
            IHttpResponse response = await GenericPlatformRequestRetryOnTokenExpired(MakeRequestUri(routePostFix), RequestType.POST, null,
                httpData, includeToken);
            CreateResponseDto<Tresponse> r = await response.TryParseJson<CreateResponseDto<Tresponse>, PlatformBackendError>();
            return r;
        }





        /// <summary>
        /// Does a DELETE request to an url.
        /// </summary>
        /// <param name="routePostFix">url</param>
        /// <param name="includeToken">Should the request include a session token</param>
        /// <returns>returns the parsed DeleteResponseDto</returns>
        public async Task<DeleteResponseDto> GenericPlatformDeleteRequest(string routePostFix, bool includeToken = true)
        {
            var response = await GenericPlatformRequestRetryOnTokenExpired<EmptyRequestDto>(MakeRequestUri(routePostFix), RequestType.DELETE, null, null, includeToken);
            var r = await response.TryParseJson<DeleteResponseDto, PlatformBackendError>();
            return r;
        }

        #region EmbeddableProperties

        /// <summary>
        /// Passes a list of embeddable properties, compiles it into something the api expects
        /// </summary>
        /// <param name="fields"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public string GetQueryStringForEmbeddableProperties<T>(IEnumerable<T> fields)
        {
            if (fields == null) return null;

            var queryString = string.Join(",", fields.Select(f => f.ToString().ToLowerInvariant()));
            return "embed=" + queryString;
        }

        #endregion

        public IHttpTransmittable<GenericQueryDto> MakeGenericQueryDtoTransmittable<TEmbeddable>(
            int limit = 10, bool strictLimit = false, string offset = null,
            IEnumerable<TEmbeddable> fields = null, IEnumerable<ISorter> sorters = null,
            IEnumerable<IQueryCollection> filters = null)
            where TEmbeddable : struct, IConvertible
        {
            var query = new GenericQueryDto
            {
                Limit = limit,
                StrictLimit = strictLimit,
                Offset = offset,
                Embed = fields == null ? null : fields.Distinct().Select(f => f.GetEnumMemberValue().ToLowerInvariant()),
                Sorters = sorters?.Distinct().ToDictionary(kvp => kvp.Property, kvp => kvp.Order)
            };

            if (filters != null)
            {
                query.Filters = new Dictionary<string, object>();
                foreach (var filter in filters)
                {
                    var compiledFilter = filter.Compile();
                    // first filter has precedence
                    if (!query.Filters.ContainsKey(compiledFilter.Key))
                        query.Filters.Add(compiledFilter.Key, compiledFilter.Value);
                }
            }

            return new HttpTransmittableJson<GenericQueryDto>(query);


        }

        #endregion
    }
    #endregion
}
