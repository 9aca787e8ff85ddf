using System;
using System.Collections.Generic;
using Rhino.Display;
using ElviDex.Public.Material;

namespace ElviDex.Public.Rhino.Material
{
  /// <summary>
  /// Converts ElviDex materials to Rhino display materials (textures are made local files).
  /// </summary>
  public interface ISdToRhMaterialConverter
  {
    DisplayMaterial DisplayMaterialFromElviDexMaterial(IMaterial mat, bool simulateGltf2);
    DisplayMaterial DisplayMaterialFromElviDexMaterial(IMaterial mat, bool simulateGltf2, out IEnumerable<Tuple<int, string>> messages);
    void ClearTextureCache();
  }
}
