using Grasshopper.Kernel;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
  /// <summary>
  /// Loads an sdTF file into a component's inputs.
  /// </summary>
  public interface IGhSdtfComponentLoader
  {
    bool LoadSdtf( GH_Component component, out string errorMsg );
  }
}
