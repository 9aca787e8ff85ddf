namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for requesting the transfer of a model to another user.
/// </summary>
public class ModelTransferCreateDto
{
    /// <summary>
    /// Id of the user to transfer the model to.
    /// </summary>
    [JsonProperty("receiver_id")]
    public string ReceiverId { get; set; }
}
