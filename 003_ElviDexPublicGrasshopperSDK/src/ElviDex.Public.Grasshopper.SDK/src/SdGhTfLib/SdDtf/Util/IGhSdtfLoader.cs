using Grasshopper.Kernel;
using ElviDex.Public.SdDtf;
using System.Drawing;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
  /// <summary>
  /// Loads an sdTF file onto the canvas: a floating parameter per chunk, in a group named after the file.
  /// </summary>
  public interface IGhSdtfLoader
  {
    /// <summary>
    /// Asks for the file, then loads it.
    /// </summary>
    bool LoadSdtf( GH_Document doc, PointF canvasCenter, out string errorMsg );

    bool LoadSdtf( ISdDtfAsset asset, GH_Document doc, PointF canvasCenter, string groupName, out string errorMsg );
  }
}
