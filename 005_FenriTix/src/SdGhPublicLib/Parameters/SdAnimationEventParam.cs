/*
 * Registers a Grasshopper parameter for SdAnimationEventGoo values under a fixed GUID, hidden from
 * the toolbar panels.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Goos;
using System;


namespace ElviDex.Public.Grasshopper.Parameters {
  /// <summary>
  /// Implements a SdAnimationEventGoo parameter.
  /// </summary>
  public class SdAnimationEventParam : GH_Param<SdAnimationEventGoo> {
    /// <inheritdoc />
    public SdAnimationEventParam() : base(new GH_InstanceDescription("Animation Event", "E", "Object for defining animation events for the ElviDex 3D Viewer", "Params", "Primitive")) {
    }
    public override Guid ComponentGuid => new Guid("19F91454-02F7-4663-B263-1D9279A6BABA");
    /// <summary>
    /// Hidden exposure keeps the parameter off the ribbon, but components can still use it as an
    /// input or output.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;
  }
}
