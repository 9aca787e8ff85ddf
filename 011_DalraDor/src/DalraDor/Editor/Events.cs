/*
 * Event payloads for a moved element. The pivot base type records which object instance and
 * component type moved, with its pivot before and after. The derived type adds the Grasshopper
 * document so that handlers can act on it.
 */
using System;
using Grasshopper.Kernel;
using D = System.Drawing;

namespace DalraDor.Editor {
  #region PivotMovedEventArgs
  public class PivotMovedEventArgs : System.EventArgs {
    public Guid InstanceGuid { get; private set; }
    public Guid ComponentGuid { get; private set; }
    public D.PointF OldPivot { get; private set; }
    public D.PointF NewPivot { get; private set; }

    public PivotMovedEventArgs(Guid instanceGuid, Guid componentGuid,
        D.PointF oldPivot, D.PointF newPivot) {
      InstanceGuid = instanceGuid;
      ComponentGuid = componentGuid;
      OldPivot = oldPivot;
      NewPivot = newPivot;
    }
  }

  public class ComponentMovedEventArgs : PivotMovedEventArgs {

    public GH_Document GrasshopperDocument { get; set; }

    public ComponentMovedEventArgs(Guid instanceGuid, Guid componentGuid,
        D.PointF oldPivot, D.PointF newPivot, GH_Document doc)
        : base(instanceGuid, componentGuid, oldPivot, newPivot) {
      GrasshopperDocument = doc;
    }

    /// <summary>
    /// Copies all four values from an existing pivot payload, so an event raised without a document
    /// can be passed on with its document attached.
    /// </summary>
    public ComponentMovedEventArgs(GH_Document doc, PivotMovedEventArgs args)
        : base(args.InstanceGuid, args.ComponentGuid, args.OldPivot, args.NewPivot) {
      GrasshopperDocument = doc;
    }
  }
  #endregion
}
