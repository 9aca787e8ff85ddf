/*
 * Extra OpenID provider request parameters, written as JSON "prompt" and "hd".
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO.Request
{
	public sealed class OpenIdProviderAdditionalParametersRequestDto
	{
		[JsonProperty("prompt")]
		public string Prompt { get; set; }

		[JsonProperty("hd")]
		public string Hd { get; set; }

	}
}
