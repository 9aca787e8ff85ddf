/*
 * Lists organization fields under snake_case JSON keys. The identity and descriptive fields,
 * Visibility among them, are get-only, while the timestamps and Domain have setters.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
  public class OrganizationUserQuery : Queriable<OrganizationUserQuery>
  {
    /// <summary>
    /// Id is bound to the JSON key "uuid", whereas the other query types here use "id".
    /// </summary>
    [JsonProperty("uuid")]
    public string Id { get; }

    [JsonProperty("name")]
    public string Name { get; }

    [JsonProperty("slug")]
    public string Slug { get; }

    [JsonProperty("description")]
    public string Description { get; }

    [JsonProperty("website")]
    public string Website { get; }

    [JsonProperty("visibility")]
    public VisibilityFilterEnum Visibility { get; }

    [JsonProperty("created_at")]
    public long? CreatedAt { get; set; }

    [JsonProperty("updated_at")]
    public long? UpdatedAt { get; set; }

    [JsonProperty("deleted_at")]
    public long? DeletedAt { get; set; }

    [JsonProperty("domain")]
    public string Domain { get; set; }
  }
}
