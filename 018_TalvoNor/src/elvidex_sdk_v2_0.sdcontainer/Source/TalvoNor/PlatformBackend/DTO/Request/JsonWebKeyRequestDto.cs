/*
 * Carries a JSON Web Key for a request, with the standard short member names as JSON keys.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO.Request
{
	public sealed class JsonWebKeyRequestDto
	{
		[JsonProperty("kid")]
		public string Kid { get; set; }

		[JsonProperty("alg")]
		public string Alg { get; set; }

		[JsonProperty("kty")]
		public string Kty { get; set; }

		/// <summary>
		/// In the JWK format, e and n hold an RSA public exponent and modulus.
		/// </summary>
		[JsonProperty("e")]
		public string E { get; set; }

		[JsonProperty("n")]
		public string N { get; set; }

		[JsonProperty("use")]
		public string Use { get; set; }

	}
}
