/*
 * Maps a tag's name and its nullable deletion time to JSON keys. DeletedAt is a public field.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend
{
  public class TagQuery : Queriable<TagQuery>
  {
    [JsonProperty("deleted_at")]
    public long? DeletedAt;

    [JsonProperty("name")]
    public string Name { get; set; }
  }
}
