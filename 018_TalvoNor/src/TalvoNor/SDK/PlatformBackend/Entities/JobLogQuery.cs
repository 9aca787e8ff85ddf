using ElviDex.Newtonsoft.Json;
using System;

namespace ElviDex.SDK.PlatformBackend
{
  /// <summary>
  /// Lists job log fields under their JSON keys. Of the timestamps, only EndAt is nullable;
  /// CreatedAt, StartAt and UpdatedAt are plain longs, and Progress is a double.
  /// </summary>
  public class JobLogQuery : Queriable<JobLogQuery>
  {
    [JsonProperty("created_at")]
    public long CreatedAt { get; set; }

    [JsonProperty("end_at")]
    public long? EndAt { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("progress")]
    public double Progress { get; set; }

    [JsonProperty("start_at")]
    public long StartAt { get; set; }

    [JsonProperty("updated_at")]
    public long UpdatedAt { get; set; }
  }
}
