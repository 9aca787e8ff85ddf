using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
  /// <summary>
  /// The common part of all sdTF components: numbered, written to and read from JSON.
  /// </summary>
  public interface ISdDtfBase
  {
    ISdDtfPropertyId PropertyId { get; }
    JToken GetJson(ISdDtfSerializationContext context);
    ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context);
  }
}
