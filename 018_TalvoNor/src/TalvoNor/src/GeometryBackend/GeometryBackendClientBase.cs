/*
 * Base for geometry backend HTTP clients that normalises a model view URI to its v2 API root and
 * sends requests through ApiRequest, adding a bearer token header when needed. Each response goes
 * through ThrowGenericClientAndServerErrors with the geometry backend exception types. Client
 * errors are swapped for a more specific type when MapToSpecificType returns one. The typed
 * overload then deserializes the body, turning parse failures into GeometryBackendError.
 */
using System;
using ElviDex.SDK.Client;

namespace ElviDex.SDK.GeometryBackend
{
    public abstract class GeometryBackendClientBase : BaseHttpClient
    {
        /// <summary>
        /// Gets the v2 base URI for the geometry backend.
        /// </summary>
        /// <param name="modelViewUri">The model view URI.</param>
        protected string GetV2BaseUri(string modelViewUri)
        {
            // Strips one trailing slash, then appends /api/v2 unless it is already there, so
            // "root/" and "root/api/v2/" both become "root/api/v2".
            modelViewUri = modelViewUri.EndsWith("/") ? modelViewUri.Substring(0, modelViewUri.Length - 1) : modelViewUri;
            modelViewUri = modelViewUri.EndsWith("api/v2") ? modelViewUri : modelViewUri + "/api/v2";
            return modelViewUri;
        }

        protected async Task<Tresponse> GenericGeometryBackendRequest<Tresponse, Trequest>(string url, RequestType type, string? token, HttpHeadersType? headers = null, IHttpTransmittable<Trequest>? requestData = null)
        {
            return await (await GenericGeometryBackendRequest(url, type, token, headers, requestData)).TryParseJson<Tresponse, GeometryBackendError>(true);
        }

        protected async Task<IHttpResponse> GenericGeometryBackendRequest<T>(string url, RequestType type, string? token, HttpHeadersType? headers = null, IHttpTransmittable<T>? data = null)
        {
            if (token != null)
            {
                // An Authorization header supplied by the caller takes precedence over the token.
                bool hasAuthHeader = headers != null && headers.ContainsAuthorizationHeader();
                if (!hasAuthHeader)
                {
                    // Builds a fresh header set holding the caller's headers plus the token,
                    // rather than adding to the caller's instance.
                    var newHeaders = new HttpHeadersType();
                    if (headers != null) newHeaders.Add(headers);
                    newHeaders.Add("Authorization", $"Bearer {token}", HttpHeaderTypeEnum.Request);
                    headers = newHeaders;
                }
            }


            IHttpResponse response = await ApiRequest<T>(url, type, headers, data);
            try
            {
                await response.ThrowGenericClientAndServerErrors<GeometryBackendClientError, GeometryBackendServerError, DTO.GeometryBackendErrorResponseDto>();
            }
            catch (GeometryBackendClientError clientException)
            {
                GeometryBackendClientError specificClientException = clientException.MapToSpecificType(response);
                // Throws the mapped exception only when a different instance came back; otherwise
                // rethrows the original with its stack trace intact.
                if (!ReferenceEquals(specificClientException, clientException)) throw specificClientException;
                throw;
            }
            catch
            {
                throw;
            }
            return response;
        }
    }
}
