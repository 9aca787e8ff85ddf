using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf {
  public class SdtfFileInfo : ISdtfFileInfo {
    /// <summary>
    /// The version starts unset and is filled in later through SetVersion.
    /// </summary>
    public SdtfFileInfo(string generatorName, string copyright) {
      PropertyId = new SdDtfPropertyId("fileInfo");
      Generator = generatorName;
      Copyright = copyright;
    }
    public SdtfFileInfo(JObject jObj, ISdDtfDeserializationContext context) {
      LoadFromJObject(jObj, context);
    }
    public ISdDtfPropertyId PropertyId {
      get;
      private set;
    }
    public string Generator { get; private set; }
    public string Copyright { get; private set; }
    public string Version { get; private set; }
    public JToken GetJson(ISdDtfSerializationContext serializationContext) {
      return JObject.FromObject(
        new {
          generator = Generator,
          copyright = Copyright,
          version = Version
        },
        new JsonSerializer() {
          NullValueHandling = NullValueHandling.Ignore
        }
      );
    }

    /// <summary>
    /// An absent key leaves its property unchanged, and the string cast turns a JSON null into
    /// null.
    /// </summary>
    public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext deserializationContext) {
      if (content.TryGetValue("generator", out var jGenerator))
        this.Generator = (string)jGenerator;
      if (content.TryGetValue("copyright", out var jCopyright))
        this.Copyright = (string)jCopyright;
      if (content.TryGetValue("version", out var jVersion))
        this.Version = (string)jVersion;
      return this;
    }
    public void SetVersion(string version) {
      this.Version = version;
    }
    /// <summary>
    /// Writes only the major part; for example, 2 becomes "2.0".
    /// </summary>
    public void SetVersion(uint majorVersion) {
      this.Version = $"{majorVersion}.0";
    }
  }
}
