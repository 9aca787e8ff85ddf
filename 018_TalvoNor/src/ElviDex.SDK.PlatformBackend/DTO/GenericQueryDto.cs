namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// Body of a query request (POST .../query).
/// </summary>
public class GenericQueryDto
{
    /// <summary>
    /// Limit of result entries.
    /// </summary>
    [JsonProperty("limit")]
    public int Limit { get; set; }

    /// <summary>
    /// Whether exactly <see cref="Limit"/> entries are returned (unless there are fewer).
    /// </summary>
    [JsonProperty("strict_limit")]
    public bool StrictLimit { get; set; }

    /// <summary>
    /// Identifier of the resource to start with.
    /// </summary>
    [JsonProperty("offset")]
    public string Offset { get; set; }

    /// <summary>
    /// Embeddable fields to include in the response.
    /// </summary>
    [JsonProperty("embed")]
    public IEnumerable<string> Embed { get; set; }

    /// <summary>
    /// Sort order per property.
    /// </summary>
    [JsonProperty("sorters")]
    public Dictionary<string, string> Sorters { get; set; }

    /// <summary>
    /// Compiled filters: key "property[operator]" with its value.
    /// </summary>
    [JsonProperty("filters")]
    public Dictionary<string, object> Filters { get; set; }
}
