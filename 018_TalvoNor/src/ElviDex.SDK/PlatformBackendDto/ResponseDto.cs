/*
 * Response envelopes for backend JSON. Every success variant derives from BaseResponseDto and so
 * carries success and version, and most wrap their payload under a data key. Paged queries nest a
 * result list next to pagination. Errors use a separate shape whose ToString builds one readable
 * line from the message, code, description and field errors.
 */
using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    public class BaseResponseDto
    {
        [JsonProperty("success")]
        public bool Success { get; set; }
        [JsonProperty("version")]
        public string Version { get; set; }
    }


    public class GetResponseDto<T> : BaseResponseDto
    {
        [JsonProperty("data")]
        public T Data { get; set; }
    }

    public class PostResponseDto : BaseResponseDto
    {
    }

    public class CreateResponseDto<T> : BaseResponseDto
    {
        [JsonProperty("data")]
        public T Data { get; set; }
    }


    public class PaginationDto
    {
        [JsonProperty("limit")]
        public int Limit { get; set; }
        [JsonProperty("next_offset")]
        public string NextOffset { get; set; }
    }

    public class QueryResponseDtoData<T>
    {
        [JsonProperty("result")]
        public List<T> Result { get; set; }
        [JsonProperty("pagination")]
        public PaginationDto Pagination { get; set; }
    }

    /// <summary>
    /// Paged query results sit one level deeper than other payloads, under data.result rather than
    /// data directly.
    /// </summary>
    public class QueryResponseDto<T> : BaseResponseDto
    {
        [JsonProperty("data")]
        public QueryResponseDtoData<T> Data { get; set; }
    }

    public class PatchResponseDto<T> : BaseResponseDto
    {
        [JsonProperty("patched_properties")]
        public List<string> PatchedProperties { get; set; }
        [JsonProperty("data")]
        public T Data { get; set; }
    }

    public class DeleteResponseDto : BaseResponseDto
    {
    }

    public class ErrorResponseDtoData
    {
        [JsonProperty("message")]
        public string? Message { get; set; }
        [JsonProperty("description")]
        public string? Description { get; set; }
        [JsonProperty("href")]
        public string? Href { get; set; }
        [JsonProperty("code")]
        public int? Code { get; set; }
        [JsonProperty("fields")]
        public Dictionary<string, List<string>>? Fields { get; set; }

        /// <summary>
        /// Builds the text as message, code in parentheses, description, then each non-empty field
        /// list. For Message "Bad", Code 400, Description "x" and Fields {name: [required, short]}
        /// it yields "Bad (400): x Field name: required short".
        /// </summary>
        public override string ToString()
        {
            var fields = "";
            if (Fields != null)
            {
                foreach (var fieldKey in Fields.Keys)
                {
                    var fld = Fields[fieldKey];
                    // Keys with an empty list are left out, so no bare "Field key:" label appears.
                    if (fld.Count > 0)
                    {
                        var fldTxt = string.Join(" ", fld);
                        fields += $" Field {fieldKey}: {fldTxt}";
                    }
                }
            }
            // A null Code or Message interpolates as empty text, giving for instance "Bad (): x".
            return $"{Message} ({Code}): {Description}{fields}";
        }
    }

    public class ErrorResponseDto
    {
        [JsonProperty("error")]
        public ErrorResponseDtoData Error { get; set; }

        public override string ToString()
        {
            // Delegates to the nested data, so Error must be set before this is called.
            return Error.ToString();
        }
    }

}
