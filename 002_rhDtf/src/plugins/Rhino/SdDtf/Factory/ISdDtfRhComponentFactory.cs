using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.Rhino.SdDtf.Factory {
  /// <summary>
  /// The sdTF component factory with the Rhino 3dm buffer view.
  /// </summary>
  public interface ISdDtfRhComponentFactory : ISdDtfComponentFactory {

    IRhino3dmSdDtfBufferView CreateRhino3dmBufferView(ISdDtfBufferView baseBufferView);

    IRhino3dmSdDtfBufferView CreateRhino3dmBufferView(JObject content, ISdDtfDeserializationContext context);
  }
}
