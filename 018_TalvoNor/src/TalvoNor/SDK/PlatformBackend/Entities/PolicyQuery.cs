/*
 * Lists policy fields under JSON keys, with Type as a nullable PolicyTypeEnum. PolicyApi uses this
 * class in its query bodies.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend.DTO;
using System;

namespace ElviDex.SDK.PlatformBackend
{
  public class PolicyQuery : Queriable<PolicyQuery>
  {
    [JsonProperty("alias")]
    public string Alias { get; set; }

    [JsonProperty("type")]
    public PolicyTypeEnum? Type { get; set; }

    [JsonProperty("required_role")]
    public string RequiredRole { get; set; }
  }
}
