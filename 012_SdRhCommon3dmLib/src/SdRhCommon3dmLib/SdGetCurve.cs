/*
 * A Rhino point picker that gathers control points and previews a degree-3 NURBS curve built from
 * them and the cursor, drawing each point as a white dot with a black outline. When the cursor
 * comes within 20 screen pixels of the first point, the preview switches to a closed periodic
 * curve. GetCurve builds the final curve from CollectedPoints using the IsPeriodic value left by
 * the last redraw.
 */
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;

namespace SdRhCommon3dmLib
{
  public class SdGetCurve : GetPoint
  {
    public List<Point3d> CollectedPoints { get; set; }
    public bool IsPeriodic { get; private set; }

    public NurbsCurve GetCurve()
    {
      return NurbsCurve.Create(IsPeriodic, 3, CollectedPoints);
    }

    protected override void OnDynamicDraw(GetPointDrawEventArgs e)
    {
      base.OnDynamicDraw(e);
      // Copies the points into a new list so adding the cursor point below leaves CollectedPoints
      // unchanged.
      var collectedPoints = (from s in (e.Source as SdGetCurve).CollectedPoints
                             where true
                             select s).ToList();
      e.Display.DrawPoints(collectedPoints, PointStyle.RoundSimple, 3, Color.Black);
      e.Display.DrawPoints(collectedPoints, PointStyle.RoundSimple, 2, Color.White);

      // Reset on every redraw, so the curve stays closed only while the cursor remains near the
      // first point.
      IsPeriodic = false;
      var controlPointSelectTolerance = 20;
      if (collectedPoints.Count > 0)
      {
        if (GetOnScreenDistance(collectedPoints[0], e.CurrentPoint) <= controlPointSelectTolerance)
        {
          IsPeriodic = true;
        }
        if (!IsPeriodic)
          collectedPoints.Add(e.CurrentPoint);
        var crv = NurbsCurve.Create(IsPeriodic, 3, collectedPoints);
        if (crv != null)
          e.Display.DrawCurve(crv, Color.Black, 2);
      }
    }

    /// <summary>
    /// Pixel distance between the two points projected into the active viewport, for example client
    /// points (0,0) and (3,4) give 5.
    /// </summary>
    public double GetOnScreenDistance(Point3d ptOne, Point3d ptTwo)
    {
      var ptScreenOne = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.WorldToClient(ptOne);
      var ptScreenTwo = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.WorldToClient(ptTwo);
      return ptScreenOne.DistanceTo(ptScreenTwo);
    }
  }

}
