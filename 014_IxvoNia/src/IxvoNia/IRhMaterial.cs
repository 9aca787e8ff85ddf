using Rhino.Display;
using ElviDex.Public.Material;

namespace ElviDex.Public.Rhino.Material
{
  /// <summary>
  /// An ElviDex material that may wrap a Rhino display material.
  /// </summary>
  public interface IRhMaterial : IMaterial
  {
    DisplayMaterial RhinoDisplayMaterial { get; }
  }
}
