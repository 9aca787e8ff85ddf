/*
 * Collects points interactively in Rhino. SdGetPoints is a GetPoint that keeps each picked point
 * in a list and draws them as outlined markers, optionally with a rubber-band polyline to the
 * cursor. Its static GetPoints keeps prompting until the maximum count is reached, the pick result
 * stops being Success, or an auto-closed loop is detected. SdGetCurve instead leaves filling
 * CollectedPoints to its caller and previews a degree-3 NURBS curve through those points and the
 * cursor. It records in IsPeriodic whether the cursor was last near the first point, which
 * GetCurve then uses.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Display;
using Rhino.UI;
using System;
using System.Drawing;

namespace IxvoNia
{
  /// <summary>
  /// Get points with optional polline preview
  /// </summary>
  public class SdGetPoints : GetPoint
  {
    /// <summary>
    /// Filled only by GetAndAddPoint, and GetPoints returns this same list.
    /// </summary>
    public List<Point3d> Points { get; private set; } = new List<Point3d>();
    private bool DrawPolyline;
    private bool AutoClose;
    
    public SdGetPoints(bool _DrawCurve = false, bool autoClose = false) : base()
    {
      DrawPolyline = _DrawCurve;
      AutoClose = autoClose;
    }

    protected override void OnDynamicDraw(GetPointDrawEventArgs e)
    {
      base.OnDynamicDraw(e);
      var source = e.Source as SdGetPoints;
      // Drawing size 3 black under size 2 white gives each marker a dark outline.
      e.Display.DrawPoints(source.Points, PointStyle.RoundTriangle, 3, Color.Black);
      e.Display.DrawPoints(source.Points, PointStyle.RoundTriangle, 2, Color.White);
      if (DrawPolyline && source.Points.Count > 1)
      {
        // The polyline is built from the picked points and then extended by the cursor, so the
        // last segment follows the mouse while Points itself stays unchanged.
        var l = new Polyline(source.Points);
        l.Add(e.CurrentPoint);
        if (AutoClose && l.Length > 2)    
          l.Add(l[0]);
        e.Display.DrawPolyline(l, Color.Black);
      }
    }

    /// <summary>
    /// Displays a point picker
    /// </summary>
    /// <param name="min">minimum number of points</param>
    /// <param name="max">maxumum number of points</param>
    /// <param name="drawCurve">if true, displays a rubber band polyline</param>
    /// <returns>List of points or null on faliure of if enough points were not provided</returns>
    public static List<Point3d> GetPoints(int min, int max, bool drawCurve, bool autoClose)
    {
      // Both checks run before any prompt, so a min of 0 or a reversed range throws instead of
      // opening the picker.
      if (min > max) throw new System.ArgumentException("min must be less than or equal to max");
      if (min < 1) throw new System.ArgumentException("min must be greater than or equal to 1");

      SdGetPoints gp = new SdGetPoints(drawCurve, autoClose);
      gp.GetAndAddPoint(gp.GetPrompt(min, max));
      // The loop stops once max points are held, once IsClosed sees the last pick land on the
      // first, or once the result is no longer Success.
      while (gp.CommandResult() == Rhino.Commands.Result.Success
        && gp.Points.Count < max && !gp.IsClosed())
      {
        gp.GetAndAddPoint(gp.GetPrompt(min, max));
      }
      // A count below min, such as pressing Enter after one pick with min 2, yields null rather
      // than a partial list.
      if (gp.Points.Count < min || gp.Points.Count > max) return null;

      return gp.Points;
    }

    #region private methods
    private string NumPrompt(int dif)
    {
      if (dif == 1) return "one";
      else if (dif == 2) return "two";
      else if (dif == 3) return "three";
      return dif.ToString();
    }

    /// <summary>
    /// Example with min 2 and max 4: no points gives "Pick first point", one point gives "Pick at
    /// least one more point", and two points give "Pick at most two more points".
    /// </summary>
    private string GetPrompt(int min, int max)
    {
      int n = Points.Count;
      if (n == 0)
      {
        if (min == 1 && max == 1) return "Pick a point";
        return "Pick first point";
      }
      else if (n < min)
      {
        var between = min == max ? "" : "at least ";
        return "Pick " + between + NumPrompt(min - n) + " more point" + (min - n != 1 ? "s" : "");
      }
      else if (n < max)
      {
        return "Pick at most " + NumPrompt(max - n) + " more point" + (max - n != 1 ? "s" : "");
      }
      else
      {
        return "Press Enter to finish";
      }
    }

    private GetResult GetAndAddPoint(string prompt = null)
    {
      SetCommandPrompt(prompt);
      var r = Get();
      if (r == GetResult.Point)
        Points.Add(Point());
      return r;
    }

    /// <summary>
    /// Needs more than three points with the last within 1e-06 of the first, so with AutoClose,
    /// picking the start point again ends the loop.
    /// </summary>
    private bool IsClosed()
    {
      if (AutoClose)
        if (Points.Count > 3)
          return Points[0].DistanceTo(Points[Points.Count - 1]) < 1e-06;

      return false;
    }
    #endregion
  }

  public class SdGetCurve : GetPoint
  {
    public List<Point3d> CollectedPoints { get; set; } = new List<Point3d>();

    public bool IsPeriodic { get; private set; }

    public NurbsCurve GetCurve()
    {
      return NurbsCurve.Create(IsPeriodic, 3, CollectedPoints);
    }

    protected override void OnDynamicDraw(GetPointDrawEventArgs e)
    {
      base.OnDynamicDraw(e);
      // Copies CollectedPoints so that adding the cursor position below leaves the stored list
      // untouched.
      var l = (e.Source as SdGetCurve).CollectedPoints.Where(s => true ).ToList();
      e.Display.DrawPoints(l, PointStyle.RoundTriangle, 3, Color.Black);
      e.Display.DrawPoints(l, PointStyle.RoundTriangle, 2, Color.White);
      var tolerance = 20;
      // IsPeriodic is reset on each redraw, so it reflects only the latest cursor position when
      // GetCurve is called.
      IsPeriodic = false;
      if (l.Count > 0)
      {
        if (GetOnScreenDistance(l[0], e.CurrentPoint) <= tolerance)
        {
          IsPeriodic = true;
        }
        if (!IsPeriodic)
          l.Add(e.CurrentPoint);
        var nurbs = NurbsCurve.Create(IsPeriodic, 3, l);
        if (nurbs != null) e.Display.DrawCurve(nurbs, Color.Black, 2);
      }
    }

    public double GetOnScreenDistance(Point3d ptOne, Point3d ptTwo)
    {
      // Projects both points with the active document's active viewport, not the viewport being
      // drawn, and compares them in client coordinates against the tolerance of 20.
      var pt1_ui = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.WorldToClient(ptOne);
      var pt2_ui = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport.WorldToClient(ptTwo);
      return pt1_ui.DistanceTo(pt2_ui);
    }
  }
}
