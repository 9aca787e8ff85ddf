namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for requesting a model decryption ticket.
/// </summary>
public class ModelDecryptTicketRequestDto
{
    /// <summary>
    /// The model decryption ticket.
    /// </summary>
    [JsonProperty("ticket")]
    public string Ticket { get; set; }
}
