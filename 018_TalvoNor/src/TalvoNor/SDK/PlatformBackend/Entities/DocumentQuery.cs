/*
 * Lists document fields, each bound by JsonProperty to a snake_case JSON key. The string fields
 * can hold null, and every flag and timestamp is nullable, so any field of this class can stay
 * unset. Timestamps, such as ValidFrom, are held as long integers, not as DateTime values.
 */
using ElviDex.Newtonsoft.Json;
using System;

namespace ElviDex.SDK.PlatformBackend
{
  public class DocumentQuery : Queriable<DocumentQuery>
  {
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("valid_from")]
    public long? ValidFrom { get; set; }

    [JsonProperty("requires_acceptance")]
    public bool? RequiresAcceptance { get; set; }

    [JsonProperty("account_owner")]
    public bool? AccountOwner { get; set; }

    [JsonProperty("content_type")]
    public string ContentType { get; set; }

    [JsonProperty("filename")]
    public string Filename { get; set; }

    [JsonProperty("created_at")]
    public long? CreatedAt { get; set; }

    [JsonProperty("updated_at")]
    public long? UpdatedAt { get; set; }

    [JsonProperty("deleted_at")]
    public long? DeletedAt { get; set; }
  }
}
