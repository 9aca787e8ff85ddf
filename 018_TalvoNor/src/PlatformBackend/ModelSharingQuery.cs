/*
 * Query criteria serialized under the JSON keys user_id, model_id and policy_alias; the ids
 * default to null and the flag to false.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend;

public class ModelSharingQuery : Queriable<ModelSharingQuery>
{
    [JsonProperty("user_id")]
    public string? UserId { get; set; } = null;
    [JsonProperty("model_id")]
    public string? ModelId { get; set; } = null;
    [JsonProperty("policy_alias")]
    public bool PolicyAlias { get; set; } = false;
}
