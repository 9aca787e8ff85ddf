/*
 * Maps an image's user id and alias to JSON keys. UserId is a public field.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend
{
  public class ImageQuery : Queriable<ImageQuery>
  {
    [JsonProperty("user_id")]
    public string UserId;

    [JsonProperty("alias")]
    public string Alias { get; set; }
  }
}
