/*
 * Maps a domain's id, name and deletion time to JSON keys. All three properties are get-only.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend
{
  public class DomainQuery : Queriable<DomainQuery>
  {
    [JsonProperty("id")]
    public string Id { get; }

    [JsonProperty("name")]
    public string Name { get; }

    [JsonProperty("deleted_at")]
    public long? DeletedAt { get; }
  }
}
