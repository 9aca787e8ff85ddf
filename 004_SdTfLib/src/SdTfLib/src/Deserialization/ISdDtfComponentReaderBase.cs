using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.Reader
{
  /// <summary>
  /// A reader of one kind of sdTF component; the deserializer picks the first that supports the JSON.
  /// </summary>
  public interface ISdDtfComponentReaderBase<T> where T : ISdDtfBase
  {
    /// <summary>
    /// Readers with a higher priority are asked first.
    /// </summary>
    int Priority { get; }
    T Create(JToken jToken, ISdDtfDeserializationContext context);
    bool IsSupported(JToken jToken, ISdDtfDeserializationContext context);
  }
}
