/*
 * Lists organization credit metric fields under snake_case JSON keys. It names the backend system
 * both by id and by alias.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
  public class OrganizationCreditMetricsQuery : Queriable<OrganizationCreditMetricsQuery>
  {
    [JsonProperty("organization_id")]
    public string OrganizationId { get; set; }

    [JsonProperty("backend_system_id")]
    public string BackendSystemId { get; set; }

    [JsonProperty("backend_system_alias")]
    public string BackendSystemAlias { get; set; }

    /// <summary>
    /// TimestampType is not nullable, so it holds the enum's zero value unless it is set; Timestamp
    /// and TimestampDate are strings.
    /// </summary>
    [JsonProperty("timestamp_type")]
    public CreditMetricTimestampTypeEnum TimestampType { get; set; }

    [JsonProperty("timestamp")]
    public string Timestamp { get; set; }

    [JsonProperty("timestamp_date")]
    public string TimestampDate { get; set; }
  }
}
