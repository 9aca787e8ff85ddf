/*
 * Request-side enums. The first two send JSON through named converter types and give members
 * EnumMember wire strings.
 */
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    [JsonConverter(typeof(RequestTicketTypeEnumConverter))]
    public enum RequestTicketTypeEnum
    {
        Unknown,
        [System.Runtime.Serialization.EnumMember(Value = "")]
        Embedding,
        [System.Runtime.Serialization.EnumMember(Value = "backend")]
        Backend,
    }


    [JsonConverter(typeof(RequestSdtfUploadPartTypeEnumConverter))]
    public enum RequestSdtfUploadPartTypeEnum
    {
        Unknown,
        [System.Runtime.Serialization.EnumMember(Value = "model/vnd.sdtf")]
        Sdtf,
    }


    /// <summary>
    /// This enum has no converter and no EnumMember strings: Info is 0, Warning 1, Error 2.
    /// </summary>
    public enum RequestLogMessageLevelEnum
    {
        Info,
        Warning,
        Error,
    }
}
