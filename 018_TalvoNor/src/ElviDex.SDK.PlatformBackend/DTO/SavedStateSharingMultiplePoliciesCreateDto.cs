namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for creating a saved state share with multiple policy aliases.
/// Typically used to create a single saved state policy grant.
/// </summary>
public class SavedStateSharingMultiplePoliciesCreateDto
{
    /// <summary>
    /// Identifier of the saved state.
    /// </summary>
    [JsonProperty("saved_state_id")]
    public string SavedStateId { get; set; }
    
    /// <summary>
    /// ID of the user to share with.
    /// </summary>
    [JsonProperty("user_id")]
    public string UserId { get; set; }

    /// <summary>
    /// Aliases of the saved state policies to be granted.
    /// </summary>
    [JsonProperty("policy_aliases")]
    public List<PolicyAliasSavedStateEnum> PolicyAliases { get; set; }
}
