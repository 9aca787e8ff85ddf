/*
 * Lists saved state fields under snake_case JSON keys. Name, description, model and owner ids and
 * the timestamps have setters, while both visibility fields and OrganizationId are get-only.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
  public class SavedStateQuery : Queriable<SavedStateQuery>
  {
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("model_id")]
    public string ModelId { get; set; }

    [JsonProperty("owner_id")]
    public string OwnerId { get; set; }

    [JsonProperty("visibility")]
    public VisibilityFilterEnum Visibility { get; }

    /// <summary>
    /// VisibilityNominal uses the same enum as Visibility but is bound to its own key,
    /// visibility_nominal.
    /// </summary>
    [JsonProperty("visibility_nominal")]
    public VisibilityFilterEnum VisibilityNominal { get; }

    [JsonProperty("organization_id")]
    public string OrganizationId { get; }

    [JsonProperty("created_at")]
    public long? CreatedAt { get; set; }

    [JsonProperty("updated_at")]
    public long? UpdatedAt { get; set; }
  }
}
