/*
 * Registers a Grasshopper parameter for SdAnimationGoo values under a fixed GUID; like the
 * animation event parameter, it is hidden from the ribbon.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Goos;
using System;

namespace ElviDex.Public.Grasshopper.Parameters {
  /// <summary>
  /// Implements a SdAnimationGoo parameter.
  /// </summary>
  public class SdAnimationParam : GH_Param<SdAnimationGoo> {
    /// <inheritdoc />
    public SdAnimationParam() : base(new GH_InstanceDescription("Animation", "A", "Object for defining animations in the ElviDex 3D Viewer" + "\n" + "Combine several animations to an animation event", "Params", "Primitive")) {
    }
    /// <summary>
    /// Keep this GUID stable, because saved definitions find the parameter by it.
    /// </summary>
    public override Guid ComponentGuid => new Guid("DD734846-DCE7-4B39-8E7C-6DA27C07168A");

    public override GH_Exposure Exposure => GH_Exposure.hidden;
  }
}
