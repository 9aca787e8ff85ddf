/*
 * Posts signed JSON bodies to webhook endpoints and returns the parsed result. Computation and
 * Export each build the endpoint URI, sign the body's JSON with HMAC-SHA256 under the caller's
 * secret, put the signature in the X-WEBHOOK-SIGNATURE request header, and send the body through
 * PostRequest. PostRequest goes through the shared BaseHttpClient and turns 4xx and 5xx replies
 * into typed exceptions, choosing geometry-backend or platform-backend types from the shape of the
 * error body.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend.Client.Resources
{
	class WebhookApi : Interfaces.IWebhookApi
	{
		private readonly BaseHttpClient client;
		private readonly string baseUri;

		public WebhookApi(BaseHttpClient client, string baseUri)
		{
			this.client = client;
			this.baseUri = baseUri;
		}

		
		/// <summary>
		/// A string-valued error token marks the geometry backend's error shape; a missing, null or
		/// non-string token is treated as a platform backend error.
		/// </summary>
		private bool IsGeometryBackendError(CombinedErrorResponseDto e)
		{
			if (e.Error?.Type == JTokenType.String) return true;
			return false;
		}

		private async Task<IHttpResponse> PostRequest<T>(Uri uri, HttpHeadersType headers, HttpTransmittableJson<T> data)
		{
			var response = await client.ApiRequest(uri, RequestType.POST, headers, data);
		
			// Classifies by the first digit of the status code, e.g. 404 becomes "404" and selects
			// '4'; 1xx, 2xx and 3xx replies reach default and are returned unchanged.
			switch (((int)response.Response.StatusCode).ToString()[0])
			{
				case '4':
					// The combined shape is parsed only to choose the exception type; when that
					// parse yields null, the raw body text is thrown in a PlatformBackendError
					// instead.
					var e = await response.TryParseJson<CombinedErrorResponseDto, Exception>(false);
					if (e == null) throw new PlatformBackendError(await response.AsString(), response.Response);
					if (IsGeometryBackendError(e)) throw (new GeometryBackendClientError(await response.TryParseJson<GeometryBackendErrorResponseDto>(), response.Response)).MapToSpecificType(response);
					throw (new PlatformBackendClientError(await response.TryParseJson<ErrorResponseDto>(), response.Response)).MapToSpecificType(response);
				
				// Server errors follow the same choice as client errors but are thrown without
				// MapToSpecificType.
				case '5':
					var x = await response.TryParseJson<CombinedErrorResponseDto, Exception>(false);
					if (x == null) throw new PlatformBackendError(await response.AsString(), response.Response);
					if (IsGeometryBackendError(x)) throw new GeometryBackendServerError(await response.TryParseJson<GeometryBackendErrorResponseDto>(), response.Response);
					throw new PlatformBackendServerError(await response.TryParseJson<ErrorResponseDto>(), response.Response);

				default:
					return response;
			}
		}

		/// <summary>
		/// Leaves nulls out and uses no indentation, the same options HttpTransmittableJson applies
		/// when given null settings; if the two serializations differ, the signature covers other
		/// text than the body sent. The 32-byte hash becomes hex: BitConverter yields "AB-01-…",
		/// the dashes are removed and the letters lowercased, giving 64 characters such as "ab01…".
		/// A null secret throws from GetBytes.
		/// </summary>
		private string MakeHmacSha256(string secret, object jsonData)
		{
			using (var hmacsha256 = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
			{
				var jsonString = JsonConvert.SerializeObject(jsonData, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
				var h = hmacsha256.ComputeHash(Encoding.UTF8.GetBytes(jsonString));
				return BitConverter.ToString(h).Replace("-", "").ToLower();
			}
		}
		
		/// <summary>
		///     Public API
		/// </summary>
		/// <param name="identifier">Path parameter identifier</param>
		/// <param name="secret">Secret used to sign the body</param>
		/// <param name="modelSlug">Path parameter modelSlug</param>
		/// <param name="body">Body parameter</param>
		public async Task<GeometryBackendResultDto> Computation(string identifier, string secret, string modelSlug, object body)
		{
			// identifier and modelSlug are inserted without escaping, so they must already be
			// valid path segments, and baseUri must make the result absolute.
			var uri = new Uri($"{baseUri}/webhook/v1/{identifier}/{modelSlug}/output");

			var headers = new HttpHeadersType();
			string hmacSha256ComputedSignature = MakeHmacSha256(secret, body);
			headers.Add("X-WEBHOOK-SIGNATURE", hmacSha256ComputedSignature, HttpHeaderTypeEnum.Request);

			// Null settings select the default null-omitting serialization, matching the text
			// MakeHmacSha256 signed.
			var data = new HttpTransmittableJson<object>(body, null);

			var response = await PostRequest(uri, headers, data);
			return await response.TryParseJson<GeometryBackendResultDto, GeometryBackendError>(true);
		}

		/// <summary>
		///     Public API
		/// </summary>
		/// <param name="identifier">Path parameter identifier</param>
		/// <param name="secret">Secret used to sign the body</param>
		/// <param name="modelSlug">Path parameter modelSlug</param>
		/// <param name="exportId">Path parameter exportId</param>
		/// <param name="body">Body parameter</param>
		public async Task<GeometryBackendResultDto> Export(string identifier, string secret, string modelSlug, string exportId, object body)
		{
			// exportId is inserted unescaped like the other segments; signing, posting and parsing
			// then run as in Computation.
			var uri = new Uri($"{baseUri}/webhook/v1/{identifier}/{modelSlug}/export/{exportId}");
			
			var headers = new HttpHeadersType();
			string hmacSha256ComputedSignature = MakeHmacSha256(secret, body);
			headers.Add("X-WEBHOOK-SIGNATURE", hmacSha256ComputedSignature, HttpHeaderTypeEnum.Request);

			var data = new HttpTransmittableJson<object>(body, null);

			var response = await PostRequest(uri, headers, data);
			return await response.TryParseJson<GeometryBackendResultDto, GeometryBackendError>(true);
			
		}
	}
}
