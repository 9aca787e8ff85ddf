using ElviDex.Public.Rhino.SdDtf.Factory;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.Rhino.SdDtf.Reader
{
  /// <summary>
  /// Create a BufferView Component from the Rhino 3dm SdDtf extension
  /// </summary>
  public class Rhino3dmSdDtfBufferViewReaderSingleton
    : ISdDtfBufferViewReader
  {
    public Rhino3dmSdDtfBufferViewReaderSingleton(Factory.ISdDtfRhComponentFactory componentFactory)
    {
      this.ComponentFactory = componentFactory;
    }

    private Factory.ISdDtfRhComponentFactory ComponentFactory { get; set; }

    #region ISdDtfBufferViewReader Implementation

    /// <summary>
    /// Get the priority of the Factory. The higher the priority the earlier the Factory will be used.
    /// </summary>
    public int Priority { get { return 10; } }

    /// <summary>
    /// Decode a bufferView object from a SdDtf file.
    /// </summary>
    /// <param name="context">Deserialization Context</param>
    /// <returns></returns>
    public ISdDtfBufferView Create(Newtonsoft.Json.Linq.JToken jToken, ISdDtfDeserializationContext context)
    {
      // A token that is not a JObject is passed on to the factory as null rather than failing
      // here.
      var content = jToken as Newtonsoft.Json.Linq.JObject;
      return this.ComponentFactory.CreateRhino3dmBufferView(content, context);
    }

    /// <summary>
    /// Is the given bufferView supported?
    /// </summary>
    public bool IsSupported(Newtonsoft.Json.Linq.JToken obj, ISdDtfDeserializationContext context)
    {
      // Lowercasing makes the match case-insensitive, so "Model/3DM" is accepted. A missing
      // contentType gives null, which matches none of the three values, so the bufferView is
      // rejected.
      var contentType = obj.Value<System.String>("contentType")?.ToLowerInvariant();
      if (contentType != "3dm" && contentType != "model/3dm" && contentType != "model/vnd.3dm")
        return false;

      return true;
    }

    #endregion ISdDtfBufferViewReader Implementation
  }
}
