/*
 * Holds a partial update for an OpenID provider, using the same JSON names as
 * OpenIdProviderCreateDto.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend.DTO.Response;

namespace ElviDex.SDK.PlatformBackend.DTO.Request
{
	public class OpenIdProviderPatchDto
	{
		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("client_id")]
		public string ClientId { get; set; }

		[JsonProperty("client_secret")]
		public string ClientSecret { get; set; }

		[JsonProperty("auth_endpoint")]
		public string AuthEndpoint { get; set; }

		[JsonProperty("token_endpoint")]
		public string TokenEndpoint { get; set; }

		[JsonProperty("organization_id")]
		public string OrganizationId { get; set; }

		/// <summary>
		/// Pkce, UseIdentityProvider and Nonce are nullable here, so leaving one unset lets
		/// null-omitting serialization drop it instead of sending false.
		/// </summary>
		[JsonProperty("pkce")]
		public bool? Pkce { get; set; }

		/// <summary>
		/// A null list leaves the key out under null-omitting settings, while an empty list sends
		/// [].
		/// </summary>
		[JsonProperty("json_web_keys")]
		public List<JsonWebKeyRequestDto> JsonWebKeys { get; set; }

		[JsonProperty("check_email_verified")]
		public string CheckEmailVerified { get; set; }

		[JsonProperty("auth_group_owner")]
		public string AuthGroupOwner { get; set; }

		[JsonProperty("auth_group_admin")]
		public string AuthGroupAdmin { get; set; }

		[JsonProperty("auth_group_manager")]
		public string AuthGroupManager { get; set; }

		[JsonProperty("auth_group_user")]
		public string AuthGroupUser { get; set; }

		[JsonProperty("jwk_endpoint")]
		public string JwkEndpoint { get; set; }

		[JsonProperty("use_identity_provider")]
		public bool? UseIdentityProvider { get; set; }

		[JsonProperty("nonce")]
		public bool? Nonce { get; set; }

		[JsonProperty("additional_parameters")]
		public OpenIdProviderAdditionalParametersDto AdditionalParameters { get; set; }

	}
}
