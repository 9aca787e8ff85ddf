/*
 * Lists API token fields, each bound by JsonProperty to a snake_case JSON key. ValidUntil is a
 * plain int and Active a plain bool.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend
{
  public class ApiTokenQuery : Queriable<ApiTokenQuery>
  {
    [JsonProperty("key_id")]
    public string KeyId { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("valid_until")]
    public int ValidUntil { get; set; }

    [JsonProperty("active")]
    public bool Active { get; set; }
  }
}
