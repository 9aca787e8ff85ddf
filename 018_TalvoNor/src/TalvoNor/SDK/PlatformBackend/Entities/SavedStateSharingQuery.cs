/*
 * Maps a user id and a saved state id to their JSON keys. PolicyAlias is declared as a bool.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend
{
  public class SavedStateSharingQuery : Queriable<SavedStateSharingQuery>
  {
    [JsonProperty("user_id")]
    public string UserId { get; set; }

    [JsonProperty("saved_state_id")]
    public string SavedStateId { get; set; }

    [JsonProperty("policy_alias")]
    public bool PolicyAlias { get; set; }
  }
}
