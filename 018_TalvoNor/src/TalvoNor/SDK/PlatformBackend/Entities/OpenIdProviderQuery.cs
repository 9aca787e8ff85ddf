/*
 * Lists OpenID provider fields under their JSON keys. Id, Name, ClientId and OrganizationId are
 * get-only, and only DeletedAt has a setter.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend
{
  public class OpenIdProviderQuery : Queriable<OpenIdProviderQuery>
  {
    [JsonProperty("id")]
    public string Id { get; }

    [JsonProperty("name")]
    public string Name { get; }

    [JsonProperty("client_id")]
    public string ClientId { get; }

    [JsonProperty("organization_id")]
    public string OrganizationId { get; }

    [JsonProperty("deleted_at")]
    public long? DeletedAt { get; set; }
  }
}
