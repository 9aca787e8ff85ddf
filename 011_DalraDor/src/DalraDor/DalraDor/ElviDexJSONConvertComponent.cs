/*
 * Converts a list of parsed JSON values into Rhino and Grasshopper types inside one Grasshopper
 * component. Each input that is a JSON object with "type" and "data" keys becomes a color, box,
 * interval, line, circle, polyline, ray, plane, transform, NURBS curve or NURBS surface. A null
 * takes the place of each input that cannot be converted, so outputs stay aligned with inputs. If
 * that pass converts nothing, the inputs are read as plain numbers instead, and exactly two or
 * three of them become a single Point2d or Point3d. Otherwise the inputs pass through unchanged.
 */
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;
using Rhino.FileIO;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DalraDor
{
    public class ElviDexJSONConvertComponent : GH_Component
    {
        /// <summary>
        /// Parameter indices returned by the param managers at registration; SolveInstance uses the
        /// output index whenever it writes results.
        /// </summary>
        int _idx_inp_object;
        int _idx_outp_object;

        /// <summary>
        /// Registers the display name, nickname, description, category and subcategory that place
        /// the component in the Grasshopper toolbar.
        /// </summary>
        public ElviDexJSONConvertComponent() : base("Convert JSON", "ConvertJSON", "Convenience component for converting parsed JSON objects to common Grasshopper data types. As an example, arrays of 2 or 3 numbers are converted to points.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200BJSON")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // List access means SolveInstance receives the whole input list at once and runs once
            // per list, not once per item.
            _idx_inp_object = pManager.AddGenericParameter("Object", "O", "Input objects from ElviDexJSONAccess component.", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            _idx_outp_object = pManager.AddGenericParameter("Converted", "C", "Output objects from JSONAccess component.", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<object> inp_objects = new List<object>();
            // A failed read reports an error and clears the output rather than producing partial
            // results.
            if (!DA.GetDataList<object>(0, inp_objects) || inp_objects == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input error.");
                DA.SetData(_idx_outp_object, null);
                return;
            }

            List<object> outp_objects = new List<object>();

            //
            // handle JSON objects that are not arrays
            //
            foreach (object inp in inp_objects)
            {
                Newtonsoft.Json.Linq.JObject jobject = null;
                // Grasshopper usually wraps values in goo; CastTo returns false when the wrapped
                // value is not a JObject, and that input yields a null entry.
                if (inp is Grasshopper.Kernel.Types.IGH_Goo)
                {
                    if(!((Grasshopper.Kernel.Types.IGH_Goo)inp).CastTo<Newtonsoft.Json.Linq.JObject>(out jobject))
                    {
                        outp_objects.Add(null);
                        continue;
                    }
                }
                else if (inp is Newtonsoft.Json.Linq.JObject)
                {
                    jobject = (Newtonsoft.Json.Linq.JObject)inp;
                }

                // Inputs that are neither goo nor a bare JObject leave jobject null and also yield
                // a null entry.
                if (jobject == null)
                {
                    outp_objects.Add(null);
                    continue;
                }

                Newtonsoft.Json.Linq.JToken jtType;
                Newtonsoft.Json.Linq.JToken jtData;
                // Both keys are required; an object missing either one is not treated as typed
                // data.
                if (!jobject.TryGetValue("type", out jtType) || !jobject.TryGetValue("data", out jtData))
                {
                    outp_objects.Add(null);
                    continue;
                }

                // Any missing key, short array or unconvertible value inside a branch throws here
                // and is caught below, so one bad item becomes a null entry and the rest still
                // convert.
                try
                {
                    string typeString = jtType.Value<string>();
                    if (typeString == "color")
                    {
                        // Only the first three numbers are used as red, green and blue; fewer than
                        // three makes the indexing throw.
                        List<byte> color_comp = jtData.Select(d => d.Value<byte>()).ToList();
                        Color color = Color.FromArgb(color_comp[0], color_comp[1], color_comp[2]);
                        outp_objects.Add(color);
                    }
                    else if (typeString == "box")
                    {
                        // data.plane holds three 3-number arrays, an origin followed by two
                        // direction vectors, used to build the box's plane.
                        List<double> plane_org = jtData["plane"][0].Select(d => d.Value<double>()).ToList();
                        List<double> plane_x = jtData["plane"][1].Select(d => d.Value<double>()).ToList();
                        List<double> plane_z = jtData["plane"][2].Select(d => d.Value<double>()).ToList();
                        Plane plane = new Plane(new Point3d(plane_org[0], plane_org[1], plane_org[2]), new Vector3d(plane_x[0], plane_x[1], plane_x[2]), new Vector3d(plane_z[0], plane_z[1], plane_z[2]));

                        // data.extents holds three [min, max] pairs, one per box axis, each turned
                        // into an Interval.
                        List<double> extent_x = jtData["extents"][0].Select(d => d.Value<double>()).ToList();
                        List<double> extent_y = jtData["extents"][1].Select(d => d.Value<double>()).ToList();
                        List<double> extent_z = jtData["extents"][2].Select(d => d.Value<double>()).ToList();
                        Box boundingBox = new Box(plane, new Interval(extent_x[0], extent_x[1]), new Interval(extent_y[0], extent_y[1]), new Interval(extent_z[0], extent_z[1]));
                        outp_objects.Add(boundingBox);
                    }
                    else if (typeString == "interval")
                    {
                        // Only the first two numbers are used, as the interval's start and end.
                        List<double> interval_values = jtData.Select(d => d.Value<double>()).ToList();
                        Interval interval = new Interval(interval_values[0], interval_values[1]);
                        outp_objects.Add(interval);
                    }
                    else if (typeString == "line")
                    {
                        // data is two 3-number arrays giving the start and end points.
                        List<double> line_start = jtData[0].Select(d => d.Value<double>()).ToList();
                        List<double> line_end = jtData[1].Select(d => d.Value<double>()).ToList();
                        Line line = new Line(new Point3d(line_start[0], line_start[1], line_start[2]), new Point3d(line_end[0], line_end[1], line_end[2]));
                        outp_objects.Add(line);
                    }
                    else if (typeString == "circle")
                    {
                        // Rhino's Circle(Point3d, double) constructor makes a circle parallel to
                        // the world XY plane, so only center and radius are read.
                        double radius = jtData["radius"].Value<double>();
                        List<double> center = jtData["center"].Select(d => d.Value<double>()).ToList();
                        Circle circle = new Circle(new Point3d(center[0], center[1], center[2]), radius);
                        outp_objects.Add(circle);
                    }
                    else if (typeString == "polyline")
                    {
                        IEnumerable<Newtonsoft.Json.Linq.JToken> enumerable = jtData["points"];
                        // Capacity is preset to the number of points, and every point array must
                        // hold at least three numbers.
                        Polyline polyline = new Polyline(enumerable.Count());
                        foreach (Newtonsoft.Json.Linq.JToken jt in enumerable)
                        {
                            List<double> pt = jt.Select(d => d.Value<double>()).ToList();
                            polyline.Add(new Point3d(pt[0], pt[1], pt[2]));
                        }
                        outp_objects.Add(polyline);
                    }
                    else if (typeString == "ray")
                    {
                        // data is two 3-number arrays, the origin point and the direction vector.
                        List<double> ray_org = jtData[0].Select(d => d.Value<double>()).ToList();
                        List<double> ray_dir = jtData[1].Select(d => d.Value<double>()).ToList();
                        Ray3d ray = new Ray3d(new Point3d(ray_org[0], ray_org[1], ray_org[2]), new Vector3d(ray_dir[0], ray_dir[1], ray_dir[2]));
                        outp_objects.Add(ray);
                    }
                    else if (typeString == "plane")
                    {
                        // data is three 3-number arrays: the origin and two direction vectors that
                        // define the plane.
                        List<double> plane_org = jtData[0].Select(d => d.Value<double>()).ToList();
                        List<double> plane_x = jtData[1].Select(d => d.Value<double>()).ToList();
                        List<double> plane_y = jtData[2].Select(d => d.Value<double>()).ToList();
                        Plane plane = new Plane(new Point3d(plane_org[0], plane_org[1], plane_org[2]), new Vector3d(plane_x[0], plane_x[1], plane_x[2]), new Vector3d(plane_y[0], plane_y[1], plane_y[2]));
                        outp_objects.Add(plane);
                    }
                    else if (typeString == "xform")
                    {
                        Rhino.Geometry.Transform xform = new Rhino.Geometry.Transform();
                        // All 16 entries are written, so the starting contents of the new
                        // transform do not matter.
                        for (int ctr = 0; ctr < 4; ctr++)
                        {
                            List<double> row = jtData[ctr].Select(d => d.Value<double>()).ToList();
                            for (int ctr2 = 0; ctr2 < 4; ctr2++)
                            {
                                // Each JSON row fills a matrix column. For example, data[1] = [a,
                                // b, c, d] sets xform[0,1] = a, xform[1,1] = b, xform[2,1] = c and
                                // xform[3,1] = d.
                                xform[ctr2, ctr] = row[ctr2];
                            }
                        }
                        outp_objects.Add(xform);
                    }
                    else if (typeString == "nurbscurve")
                    {
                        // Creates a 3D curve from the rational flag, order and control point
                        // count, so the knot, point and weight arrays must match those sizes.
                        NurbsCurve nurbsCurve = new NurbsCurve(3, jtData["rational"].Value<bool>(), jtData["order"].Value<int>(), jtData["pointcount"].Value<int>());
                        int ctr = 0;
                        // Knots are written in array order; more knots than the curve holds makes
                        // the indexer throw.
                        foreach (double knot in jtData["knots"].Select(d => d.Value<double>()))
                        {
                            nurbsCurve.Knots[ctr++] = knot;
                        }

                        List<double> weights = null;
                        // Weights are read only when the curve is rational; a non-rational curve
                        // ignores any weights key.
                        if (nurbsCurve.IsRational)
                        {
                            weights = jtData["weights"].Select(d => d.Value<double>()).ToList();
                        }

                        // Point i takes weight i, so data.points and data.weights are matched by
                        // index.
                        for (int ptIdx = 0; ptIdx < nurbsCurve.Points.Count; ptIdx++)
                        {
                            List<double> points = jtData["points"][ptIdx].Select(d => d.Value<double>()).ToList();
                            if (weights == null)
                            {
                                nurbsCurve.Points.SetPoint(ptIdx, new Point3d(points[0], points[1], points[2]));
                            }
                            else
                            {
                                nurbsCurve.Points.SetPoint(ptIdx, points[0], points[1], points[2], weights[ptIdx]);
                            }
                            ctr++;
                        }

                        outp_objects.Add(nurbsCurve);
                    }
                    else if (typeString == "nurbssurface")
                    {
                        // Creates a 3D surface from the rational flag, two orders (u then v) and
                        // two point counts (u then v).
                        NurbsSurface nurbsSurface = NurbsSurface.Create(3, jtData["rational"].Value<bool>(), jtData["order"][0].Value<int>(), jtData["order"][1].Value<int>(), jtData["pointcount"][0].Value<int>(), jtData["pointcount"][1].Value<int>());
                        int ctr = 0;
                        foreach (double knot in jtData["knots_u"].Select(d => d.Value<double>()))
                        {
                            nurbsSurface.KnotsU[ctr++] = knot;
                        }
                        ctr = 0;
                        foreach (double knot in jtData["knots_v"].Select(d => d.Value<double>()))
                        {
                            nurbsSurface.KnotsV[ctr++] = knot;
                        }

                        {
                            List<double> weights = null;
                            if (nurbsSurface.IsRational)
                            {
                                weights = jtData["weights"].Select(d => d.Value<double>()).ToList();
                            }

                            // One counter walks the flat points and weights arrays with v varying
                            // fastest, so index = u * CountV + v. With CountV = 3, entry 4 goes to
                            // u = 1, v = 1.
                            ctr = 0;
                            for (int u = 0; u < nurbsSurface.Points.CountU; u++)
                            {
                                for (int v = 0; v < nurbsSurface.Points.CountV; v++)
                                {
                                    List<double> points = jtData["points"][ctr].Select(d => d.Value<double>()).ToList();
                                    if (weights == null)
                                    {
                                        nurbsSurface.Points.SetPoint(u, v, new Point3d(points[0], points[1], points[2]));
                                    }
                                    else
                                    {
                                        nurbsSurface.Points.SetControlPoint(u, v, new ControlPoint(points[0], points[1], points[2], weights[ctr]));
                                    }
                                    ctr++;
                                }
                            }

                            outp_objects.Add(nurbsSurface);
                        }
                    }
                    else
                    {
                        // An unrecognised type string adds a runtime error and a null entry, and
                        // the loop moves on to the next input.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.Format("Unknown data type \"{0}\"", typeString));
                        outp_objects.Add(null);
                    }
                }
                catch (Exception e)
                {
                    // The exception message is shown on the component, and the null entry keeps
                    // later outputs at their input positions.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.Format("Exception parsing data: {0}", e.Message));
                    outp_objects.Add(null);
                }
            }

            //
            // check whether some object were successfully converted
            //
            if (outp_objects.Where(o => o != null).Count() > 0)
            {
                // Even one successful conversion outputs the whole list, nulls included, and skips
                // the number fallback.
                DA.SetDataList(_idx_outp_object, outp_objects);
                return;
            }

            // 
            // check whether we deal with numbers; try to convert to `Point3d` or `Point2d`
            //
            List<double> nums = new List<double>();
            // Every input must convert to a number, or the list is passed through unchanged.
            for (int ctr = 0; ctr < inp_objects.Count; ctr++)
            {
                bool success = false;
                double dout = 0;
                if (inp_objects[ctr] == null)
                {
                    // A null input stops the numeric reading at once.
                    DA.SetDataList(_idx_outp_object, inp_objects);
                    return;
                }

                // The "Value" property is looked up by name through reflection, so any wrapper
                // exposing one, such as Grasshopper's number or string goo, is tried.
                PropertyInfo info = inp_objects[ctr].GetType().GetProperty("Value");
                if (info != null)
                {
                    object value = info.GetValue(inp_objects[ctr], null);
                    if (value == null || value is bool)
                    {
                        // can't convert null; skip booleans as they are convertible to double
                    }
                    else
                    {
                        try
                        {
                            dout = Convert.ToDouble(value);
                            success = true;
                        }
                        catch (FormatException) { success = false; } catch (InvalidCastException) { success = false; }
                        catch (Exception) { success = false; }
                    }
                }

                // A single unconvertible input, such as one without a Value property or holding
                // text that is not a number, returns the original list.
                if (!success)
                {
                    DA.SetDataList(_idx_outp_object, inp_objects);
                    return;
                }

                nums.Add(dout);
            }

            // Three inputs 1, 2 and 3 become the single point (1, 2, 3) rather than a list.
            if(nums.Count == 3)
            {
                Point3d pt = new Point3d(nums[0], nums[1], nums[2]);
                DA.SetData(_idx_outp_object, pt);
                return;
            }
            // Two numbers become a 2D point; any other count falls through to the unchanged output
            // below.
            if (nums.Count == 2)
            {
                Point2d pt = new Point2d(nums[0], nums[1]);
                DA.SetData(_idx_outp_object, pt);
                return;
            }

            // no conversion quite worked; return data unchanged
            DA.SetDataList(_idx_outp_object, inp_objects);
        }

        protected override Bitmap Icon
        {
            get
            {
                // The 24-pixel bitmap embedded in the project resources is shown in the toolbar
                // and on the canvas.
                return Properties.Resources.ConvertJSON_24;
            }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper identifies saved instances of the component by this fixed Guid, so
            // changing it stops existing documents from finding the component.
            get { return new Guid("122417B5-C3A5-45FB-9605-8B7B3D6EEF79"); }
        }
    }
}
