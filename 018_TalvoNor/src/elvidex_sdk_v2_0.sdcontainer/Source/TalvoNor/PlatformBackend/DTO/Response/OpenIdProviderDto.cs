/*
 * Response model of an OpenID provider, filled from JSON. Its setters are internal, so code
 * outside this assembly can read the values but not change them.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO.Response
{
	public sealed class OpenIdProviderDto
	{
		[JsonProperty("id")]
		public string Id { get; internal set; }

		[JsonProperty("name")]
		public string Name { get; internal set; }

		[JsonProperty("client_id")]
		public string ClientId { get; internal set; }

		[JsonProperty("client_secret")]
		public string ClientSecret { get; internal set; }

		[JsonProperty("auth_endpoint")]
		public string AuthEndpoint { get; internal set; }

		[JsonProperty("token_endpoint")]
		public string TokenEndpoint { get; internal set; }

		/// <summary>
		/// created_at and updated_at are non-nullable longs, so a missing key reads as 0.
		/// </summary>
		[JsonProperty("created_at")]
		public long CreatedAt { get; internal set; }

		[JsonProperty("updated_at")]
		public long UpdatedAt { get; internal set; }

		/// <summary>
		/// Nullable, unlike the timestamps above, so it stays null when the JSON omits deleted_at
		/// or sends null.
		/// </summary>
		[JsonProperty("deleted_at")]
		public long? DeletedAt { get; internal set; }

		[JsonProperty("organization_id")]
		public string OrganizationId { get; internal set; }

		/// <summary>
		/// Nested organization object, held alongside its id in organization_id.
		/// </summary>
		[JsonProperty("organization")]
		public OrganizationPublicDto Organization { get; internal set; }

		/// <summary>
		/// Non-nullable bool, so a missing key reads as false; the same holds for
		/// use_identity_provider and nonce.
		/// </summary>
		[JsonProperty("pkce")]
		public bool Pkce { get; internal set; }

		/// <summary>
		/// Stays null, not empty, if the key is missing.
		/// </summary>
		[JsonProperty("json_web_keys")]
		public List<JsonWebKeyDto> JsonWebKeys { get; internal set; }

		[JsonProperty("check_email_verified")]
		public string CheckEmailVerified { get; internal set; }

		/// <summary>
		/// The four auth group fields each hold one string per role level: owner, admin, manager
		/// and user.
		/// </summary>
		[JsonProperty("auth_group_owner")]
		public string AuthGroupOwner { get; internal set; }

		[JsonProperty("auth_group_admin")]
		public string AuthGroupAdmin { get; internal set; }

		[JsonProperty("auth_group_manager")]
		public string AuthGroupManager { get; internal set; }

		[JsonProperty("auth_group_user")]
		public string AuthGroupUser { get; internal set; }

		[JsonProperty("jwk_endpoint")]
		public string JwkEndpoint { get; internal set; }

		[JsonProperty("use_identity_provider")]
		public bool UseIdentityProvider { get; internal set; }

		[JsonProperty("nonce")]
		public bool Nonce { get; internal set; }

		/// <summary>
		/// Uses a response-side type, separate from the request DTO with the same keys.
		/// </summary>
		[JsonProperty("additional_parameters")]
		public OpenIdProviderAdditionalParametersDto AdditionalParameters { get; internal set; }

	}
}
