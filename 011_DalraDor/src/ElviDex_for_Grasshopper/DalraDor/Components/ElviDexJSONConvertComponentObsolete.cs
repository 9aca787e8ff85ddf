/*
 * Turns JSON values delivered by an upstream access component into Rhino and Grasshopper types.
 * SolveInstance makes two passes over the input list. First it converts each item that is, or can
 * be cast to, a JObject with "type" and "data" keys into a color, box, interval, line, ray, plane,
 * transform, NURBS curve or NURBS surface. If that yields at least one result, the results are the
 * output. Only when nothing converted does the second pass read the items as plain numbers: three
 * become a 3D point, two become a 2D point, and anything else passes the input list through
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Parameters;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Grasshopper.Kernel.Types;

namespace DalraDor {
  [Obsolete("Use ElviDexJSONConvertComponent")]
  public class ElviDexJSONConvertComponentObsolete : GH_Component {


    #region Members
    /// <summary>
    /// Parameter index returned by RegisterInputParams and kept for later lookups.
    /// </summary>
    int _idx_inp_object;
    /// <summary>
    /// Output index returned by RegisterOutputParams; every exit path of SolveInstance writes to
    /// it.
    /// </summary>
    int _idx_outp_object;
    #endregion

    #region Constructors

    public ElviDexJSONConvertComponentObsolete()
      : base("ElviDexJSONConvert", "SDJSONConvert", "Convenience component for converting parsed JSON objects to common Grasshopper data types. As an example, arrays of 2 or 3 numbers are converted to points.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200BJSON") {
    }
    #endregion

    #region Properties
    /// <summary>
    /// Hidden exposure keeps the component off the toolbar, while definitions that already contain
    /// it still open and solve.
    /// </summary>
    public override GH_Exposure Exposure {
      get {
        return GH_Exposure.hidden;
      }
    }
    #endregion

    #region Override methods

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager) {
      // List access delivers the whole input list in one SolveInstance call, which the numeric
      // pass needs so it can count the items.
      _idx_inp_object = pManager.AddGenericParameter("Object", "O", "Input objects from ElviDexJSONAccess component.", GH_ParamAccess.list);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>

    protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
      _idx_outp_object = pManager.AddGenericParameter("Converted", "C", "Output objects from JSONAccess component.", GH_ParamAccess.list);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
    /// to store data in output parameters.</param>
    protected override void SolveInstance(IGH_DataAccess DA) {
      List<object> jobjects = new List<object>();
      // GetDataList returns false when the input cannot be collected; the component then reports
      // an error and stops before either pass.
      if (!DA.GetDataList(0, jobjects) || jobjects == null) {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input error.");
        DA.SetData(_idx_outp_object, null);
        return;
      }

      List<object> results = new List<object>();
      // Each item is converted on its own, so a failure drops only that item from the results.
      foreach (var object1 in jobjects) {
        // first try to convert from JObject
        JObject jobj = null;
        if (object1 is Grasshopper.Kernel.Types.IGH_Goo) {
          // Goo that cannot be cast to JObject is skipped in this pass but stays in jobjects for
          // the numeric pass.
          if (!((Grasshopper.Kernel.Types.IGH_Goo)object1).CastTo<JObject>(out jobj)) {
            continue;
          }
        }
        else if (object1 is JObject) {
          jobj = (JObject)object1;
        }

        // Items that are not JSON objects, that lack either key, or that carry an unrecognised
        // "type" string add nothing to results.
        if (jobj != null && jobj.TryGetValue("type", out JToken type) && jobj.TryGetValue("data", out JToken data)) {
          // well, now we have a parsed ElviDex JSON object...
          try {
            // Any exception in the branches below, such as a missing property, a too-short array
            // or a byte overflow, lands in the empty catch, so a malformed item is dropped without
            // an error message.
            var sType = type.Value<string>();

            if (sType == "color") {
              // The data array holds channels in 0..255 read as red, green and blue; a value such
              // as 300 makes Value<byte> throw and drops the item. A fourth entry is ignored, and
              // FromArgb with three channels gives full opacity.
              List<byte> colorChannels = data.Select(d => d.Value<byte>()).ToList();
              System.Drawing.Color color = System.Drawing.Color.FromArgb(
                colorChannels[0],
                colorChannels[1],
                colorChannels[2]
                );
              results.Add(color);
            }
            else if (sType == "box") {
              // The "plane" arrays are origin, x-axis and y-axis; the "extents" arrays below are
              // min/max pairs along those axes.
              List<double> cplane1 = data["plane"][0].Select(d => d.Value<double>()).ToList();
              List<double> cplane2 = data["plane"][1].Select(d => d.Value<double>()).ToList();
              List<double> cplane3 = data["plane"][2].Select(d => d.Value<double>()).ToList();
              Plane plane = new Plane(
                  new Point3d(cplane1[0], cplane1[1], cplane1[2]),
                  new Vector3d(cplane2[0], cplane2[1], cplane2[2]),
                  new Vector3d(cplane3[0], cplane3[1], cplane3[2])
                );
              List<double> extx = data["extents"][0].Select(d => d.Value<double>()).ToList();
              List<double> exty = data["extents"][1].Select(d => d.Value<double>()).ToList();
              List<double> extz = data["extents"][2].Select(d => d.Value<double>()).ToList();
              // Each interval is measured in the box plane's own coordinates, not in world
              // coordinates.
              Box box = new Box(
                plane,
                new Interval(extx[0], extx[1]),
                new Interval(exty[0], exty[1]),
                new Interval(extz[0], extz[1])
                );
              results.Add(box);
            }
            else if (sType == "interval") {
              // The first two numbers become the interval's start and end; any further entries are
              // ignored.
              List<double> numbers = data.Select(d => d.Value<double>()).ToList();
              Interval interval = new Interval(
                  numbers[0],
                  numbers[1]
                );
              results.Add(interval);
            }
            else if (sType == "line") {
              // The data is two three-number arrays, start point then end point.
              List<double> numbers1 = data[0].Select(d => d.Value<double>()).ToList();
              List<double> numbers2 = data[1].Select(d => d.Value<double>()).ToList();
              Line line = new Line(
                  new Point3d(numbers1[0], numbers1[1], numbers1[2]),
                  new Point3d(numbers2[0], numbers2[1], numbers2[2])
                );
              results.Add(line);
            }
            else if (sType == "ray") {
              // The first array is the ray origin and the second its direction vector.
              List<double> numbers1 = data[0].Select(d => d.Value<double>()).ToList();
              List<double> numbers2 = data[1].Select(d => d.Value<double>()).ToList();
              Ray3d ray = new Ray3d(
                  new Point3d(numbers1[0], numbers1[1], numbers1[2]),
                  new Vector3d(numbers2[0], numbers2[1], numbers2[2])
                );
              results.Add(ray);
            }
            else if (sType == "plane") {
              // The arrays are origin, x-direction and y-direction, as in the box branch.
              List<double> numbers1 = data[0].Select(d => d.Value<double>()).ToList();
              List<double> numbers2 = data[1].Select(d => d.Value<double>()).ToList();
              List<double> numbers3 = data[2].Select(d => d.Value<double>()).ToList();
              Plane plane = new Plane(
                  new Point3d(numbers1[0], numbers1[1], numbers1[2]),
                  new Vector3d(numbers2[0], numbers2[1], numbers2[2]),
                  new Vector3d(numbers3[0], numbers3[1], numbers3[2])
                );
              results.Add(plane);
            }
            else if (sType == "xform") {
              Transform xform = new Transform();
              // Each of the four inner arrays fills one column, so xform[r, c] = data[c][r]. For
              // example, data[3] = [5, 0, 0, 1] sets M03 to 5 and M33 to 1.
              for (int c = 0; c < 4; c++) {
                List<double> numbers = data[c].Select(d => d.Value<double>()).ToList();
                for (int r = 0; r < 4; r++)
                  xform[r, c] = numbers[r];
              }
              results.Add(xform);
            }
            else if (sType == "nurbscurve") {
              // Dimension is fixed at 3; order and pointcount size the knot and control point
              // arrays that the loops below fill.
              NurbsCurve curve = new NurbsCurve(
                3,
                data["rational"].Value<bool>(),
                data["order"].Value<int>(),
                data["pointcount"].Value<int>()
                );
              int idx = 0;

              // Knots are written in sequence. In RhinoCommon an order 4 curve with 5 points has 7
              // knots, and a longer list throws, dropping the item.
              foreach (double knot in data["knots"].Select(d => d.Value<double>()))
                curve.Knots[idx++] = knot;

              List<double> weights = null;
              // Weights are read only for rational curves, one per control point and in the same
              // order as "points".
              if (curve.IsRational)
                weights = data["weights"].Select(d => d.Value<double>()).ToList();

              // Here idx runs in step with i, so weights[idx] is the weight of point i.
              idx = 0;
              for (int i = 0; i < curve.Points.Count; i++) {
                List<double> numbers = data["points"][i].Select(d => d.Value<double>()).ToList();
                if (weights == null) {
                  curve.Points.SetPoint(i,
                    new Point3d(numbers[0], numbers[1], numbers[2])
                    );
                }
                else {
                  curve.Points.SetPoint(i,
                    numbers[0], numbers[1], numbers[2], weights[idx]
                    );
                }
                idx++;
              }
              results.Add(curve);
            }
            else if (sType == "nurbssurface") {

              // Order and pointcount are [u, v] pairs, and knots are supplied separately per
              // direction.
              NurbsSurface surf = NurbsSurface.Create(
                3,
                data["rational"].Value<bool>(),
                data["order"][0].Value<int>(),
                data["order"][1].Value<int>(),
                data["pointcount"][0].Value<int>(),
                data["pointcount"][1].Value<int>()
                );

              int idx1 = 0;
              foreach (double knot in data["knots_u"].Select(d => d.Value<double>()))
                surf.KnotsU[idx1++] = knot;
              
              idx1 = 0;
              foreach (double knot in data["knots_v"].Select(d => d.Value<double>()))
                surf.KnotsV[idx1++] = knot;

              {
                List<double> weights1 = null;
                if (surf.IsRational)
                  weights1 = data["weights"].Select(d => d.Value<double>()).ToList();

                // "points" and "weights" are flat lists in u-major order, so idx1 = i * CountV +
                // j. With CountU 2 and CountV 3, control point (1, 2) comes from data["points"][5]
                // and weights1[5].
                idx1 = 0;
                for (int i = 0; i < surf.Points.CountU; i++) {
                  for (int j = 0; j < surf.Points.CountV; j++) {
                    List<double> numbers = data["points"][idx1].Select(d => d.Value<double>()).ToList();
                    if (weights1 == null) {
                      surf.Points.SetControlPoint(i, j,
                        new Point3d(numbers[0], numbers[1], numbers[2])
                        );
                    }
                    else {
                      surf.Points.SetControlPoint(i, j,
                        new ControlPoint(numbers[0], numbers[1], numbers[2], weights1[idx1])
                        );
                    }
                    idx1++;
                  }
                }
                results.Add(surf);
              }
            }

          }
          catch (Exception) {
          }
        }
      }

      // The JSON pass takes priority: once anything converted, the output holds only the converted
      // items and unconvertible inputs are dropped.
      if (results.Count > 0) {
        DA.SetDataList(_idx_outp_object, results);
        return;
      }

      // second we try directly convert the IGH_Goo
      List<double> numbers_ = new List<double>();
      // Numeric pass: every item must yield a number, otherwise the input list is passed through
      // unchanged.
      for (int i = 0; i < jobjects.Count; i++) {
        bool isnumber = false;
        double number = 0;
        // A null item ends the pass and returns the input list as it is.
        if (jobjects[i] == null) {
          DA.SetDataList(_idx_outp_object, jobjects);
          return;
        }
        // Reflection reads a "Value" property, as exposed by Grasshopper goo wrappers such as
        // GH_Number. Bools are excluded so that true and false are not read as 1 and 0.
        var valueProperty = jobjects[i].GetType().GetProperty("Value");
        if (valueProperty != null) {
          object value = valueProperty.GetValue(jobjects[i], null);
          if (value != null &&!(value is bool)) {
            try {
              number = Convert.ToDouble(value);
              isnumber = true;
            }
            catch (FormatException) {
              isnumber = false;
            }
            catch (InvalidCastException) {
              isnumber = false;
            }
            catch (Exception) {
              isnumber = false;
            }
          }
        }
        // A single non-numeric item aborts the whole pass, so mixed input is never partly
        // converted.
        if (!isnumber) {
          DA.SetDataList(_idx_outp_object, jobjects);
          return;
        }
        numbers_.Add(number);
      }
      // Example: inputs 1, 2, 3 give Point3d(1, 2, 3), and inputs 1, 2 give Point2d(1, 2). One
      // number, four numbers or an empty list fall through to the pass-through at the end.
      if (numbers_.Count == 3) {
        Point3d p = new Point3d(numbers_[0], numbers_[1], numbers_[2]);
        DA.SetData(_idx_outp_object, p);
        return;
      }
      if (numbers_.Count == 2) {
        Point2d p = new Point2d(numbers_[0], numbers_[1]);
        DA.SetData(_idx_outp_object, p);
        return;
      }

      DA.SetDataList(_idx_outp_object, jobjects);
    }

    protected override System.Drawing.Bitmap Icon {
      get {
        return Properties.Resources.sd_json_convert_24x24;
      }
    }

    public override Guid ComponentGuid {
      // A fixed GUID lets saved definitions resolve back to this component, so it must not change.
      get { return new Guid("1cda94ee-bdad-4729-949b-7b9cf4bf24a3"); }
    }
    #endregion
  }
}
