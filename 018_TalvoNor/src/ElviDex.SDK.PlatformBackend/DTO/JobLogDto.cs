namespace ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

/// <summary>
/// DTO for a job log entry.
/// </summary>
public class JobLogDto
{
    /// <summary>
    /// The additional information of the job log entry.
    /// </summary>
    [JsonProperty("additional_data")]
    public JObject AdditionalData { get; set; }
    
    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) on which the job log entry has been created.
    /// </summary>
    [JsonProperty("created_at")]
    public long CreatedAt { get; set; }
    
    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) on which the job log entry has been completed.
    /// </summary>
    [JsonProperty("end_at")]
    public long? EndAt { get; set; }
    
    /// <summary>
    /// The name of the step to be displayed.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }
    
    /// <summary>
    /// The progress of the job.
    /// Is value is between 0 and 100.
    /// </summary>
    [JsonProperty("progress")]
    public double Progress { get; set; }
    
    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) on which the job log entry has been started.
    /// </summary>
    [JsonProperty("start_at")]
    public long StartAt { get; set; }
    
    /// <summary>
    /// The Unix timestamp (UTC, milliseconds) on which the job log entry has been updated (not completed).
    /// </summary>
    [JsonProperty("updated_at")]
    public long UpdatedAt { get; set; }
}
