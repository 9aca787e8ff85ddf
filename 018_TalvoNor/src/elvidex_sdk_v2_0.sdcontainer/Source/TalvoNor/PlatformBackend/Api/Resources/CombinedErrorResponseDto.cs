/*
 * Reads only the JSON "error" member, kept as an untyped token.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.SDK.PlatformBackend.Client.Resources
{
	class CombinedErrorResponseDto
	{
		[JsonProperty("error")]
		public JToken Error { get; set; }

	}

}
