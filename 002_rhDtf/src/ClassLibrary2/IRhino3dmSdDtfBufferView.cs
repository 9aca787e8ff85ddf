using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.Rhino.SdDtf
{
  /// <summary>
  /// A buffer view holding Rhino objects in a 3dm file: objects are added to the file, which is written to the
  /// buffer when the asset is written, and read back from it.
  /// </summary>
  public interface IRhino3dmSdDtfBufferView : ISdDtfBufferView
  {
    /// <summary>
    /// Whether the object is of a type the 3dm file holds; if so, the type hint of its data item.
    /// </summary>
    bool CanObjectBeAdded(object o, out string typeHint);

    /// <summary>
    /// Adds the object to the 3dm file and returns an accessor to it.
    /// </summary>
    ISdDtfAccessor AddObject(object obj, ISdDtfComponentFactory componentFactory);

    bool CreateMemoryStreamFromRhino3dmFile(ISdDtfSerializationContext context);
  }
}
