/*
 * Holds OpenID-related JSON records: JsonWebKeyDto carries one key's kid, alg, kty, e, n and use
 * members, and OpenIdProviderAdditionalParametersDto carries prompt and hd values.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO.Response
{
    public sealed class JsonWebKeyDto
    {
        /// <summary>
        /// Setters are internal, so code outside this assembly can read these values but not assign
        /// them.
        /// </summary>
        [JsonProperty("kid")]
        public string Kid { get; internal set; }
        [JsonProperty("alg")]
        public string Alg { get; internal set; }
        [JsonProperty("kty")]
        public string Kty { get; internal set; }
        [JsonProperty("e")]
        public string E { get; internal set; }
        [JsonProperty("n")]
        public string N { get; internal set; }
        [JsonProperty("use")]
        public string Use { get; internal set; }
    }

    public sealed class OpenIdProviderAdditionalParametersDto
    {
        [JsonProperty("prompt")]
        public string Prompt { get; internal set; }
        [JsonProperty("hd")]
        public string Hd { get; internal set; }
    }
}
