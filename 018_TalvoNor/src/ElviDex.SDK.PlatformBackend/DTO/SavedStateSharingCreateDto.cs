namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for creating a saved state share.
/// </summary>
public class SavedStateSharingCreateDto
{
    /// <summary>
    /// Identifier of the saved state to be shared.
    /// </summary>
    [JsonProperty("saved_state_id")]
    public string SavedStateId { get; set; }
    
    /// <summary>
    /// ID of the user to share with.
    /// </summary>
    [JsonProperty("user_id")]
    public string UserId { get; set; }

    /// <summary>
    /// Alias of the policy granted.
    /// </summary>
    [JsonProperty("policy_alias")]
    public PolicyAliasSavedStateEnum PolicyAlias { get; set; }
}
