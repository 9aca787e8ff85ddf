using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace DalraDor
{
  /// <summary>
  /// Helpers for components.
  /// </summary>
  public static class GhComponentExtensions
  {
    /// <summary>
    /// Adds each message as a warning of the component.
    /// </summary>
    public static void AddRuntimeMessages(this GH_Component component, List<string> messages)
    {
      if (messages == null)
        return;
      foreach (var message in messages)
        component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, message);
    }
  }

  /// <summary>
  /// Helpers for transformations.
  /// </summary>
  public static class RhTransformExtensions
  {
    /// <summary>
    /// The transformations as float arrays, as the App Builder stores them (see <see cref="ElviDex.Public.Rhino.Misc.IRhTransformUtilities"/>).
    /// </summary>
    public static float[][] ConvertTransformationsToFloatArrays(this IEnumerable<Transform> transforms)
    {
      return SdForGhIocContainer.RhTransformUtilities.ConvertTransformationsToFloatArrays(transforms);
    }
  }
}
