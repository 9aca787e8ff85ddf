using ElviDex.Public.Material;

namespace ElviDex.Public.Rhino.Material
{
  /// <summary>
  /// Creates ElviDex materials from Rhino display materials and Rhino display materials from ElviDex materials.
  /// </summary>
  public interface IRhMaterialFactory
  {
    IMaterial CreateDefault();
    global::Rhino.Display.DisplayMaterial CreateRhinoDisplayMaterial(IMaterial material, bool simulateGltf2);
    IMaterial CreateFromRhinoDisplayMaterial(global::Rhino.Display.DisplayMaterial displayMaterial, bool flatShading);
    IMaterial CreateFromRhinoDisplayMaterial(global::Rhino.Display.DisplayMaterial displayMaterial);
  }
}
