/*
 * Lists backend system fields, each under a snake_case JSON key, and BackendsystemApi uses this
 * class as its query type. Every flag and timestamp here is nullable, so each can be left with no
 * value at all.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend
{
  public class BackendSystemQuery : Queriable<BackendSystemQuery>
  {
    [JsonProperty("model_view_url")]
    public string ModelViewUrl { get; set; }

    [JsonProperty("alias")]
    public string Alias { get; set; }

    [JsonProperty("use_by_default")]
    public bool? UseByDefault { get; set; }

    [JsonProperty("is_production")]
    public bool? IsProduction { get; set; }

    [JsonProperty("created_at")]
    public long? CreatedAt { get; set; }

    [JsonProperty("updated_at")]
    public long? UpdatedAt { get; set; }

    [JsonProperty("deleted_at")]
    public long? DeletedAt { get; set; }
  }
}
