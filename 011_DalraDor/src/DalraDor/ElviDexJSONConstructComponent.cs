/*
 * Builds or extends a JSON tree inside a Grasshopper definition. The optional input token is
 * deep-cloned, and each data branch is paired by position with an address string. Each address is
 * walked through the tree, and missing objects, arrays and null placeholder slots are created
 * along the way. convertBranch then puts the branch's converted data at the reached token, using
 * convertObject to turn each item into JSON. The walk shares three pieces of state: the root
 * json_object, the cursor lastObj and a pending property name, lastPropName. Every parse or
 * structure error stops the solve and outputs null with an error message.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Collections;
using Rhino.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DalraDor
{
    /// <summary>
    /// The four index fields are set once during parameter registration and read in SolveInstance,
    /// so the code never relies on hard-coded parameter positions.
    /// </summary>
    public class ElviDexJSONConstructComponent : GH_Component
    {
        private int _idx_inp_object;
        private int _idx_inp_data;
        private int _idx_inp_address;

        private int _idx_outp_object;

        public ElviDexJSONConstructComponent() : base("Construct JSON", "ConstructJSON", "Construct a JSON object which can be fed into a ElviDexDataOutputComponent.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200BJSON")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Item access with a generic type, so a JToken from an upstream component can be
            // passed in directly.
            this._idx_inp_object = pManager.AddGenericParameter("Object", "O", "Optional JSON object into which the data should be inserted. A new JSON object will be created if none is given.", GH_ParamAccess.item);
            pManager[this._idx_inp_object].Optional = true;
            // Tree access: each branch is one insertion, paired by index with one address string.
            this._idx_inp_data = pManager.AddGenericParameter("Data", "D", "Data which should be inserted, e.g. numbers, strings, points, other JSON objects, or arrays thereof.", GH_ParamAccess.tree);
            // List access: address i is applied to branch i, so the order of addresses must match
            // the order of branches.
            this._idx_inp_address = pManager.AddTextParameter("AddressString", "A", "String defining where the data shall be inserted into the JSON object. Syntax equivalent to how you would access a member in JavaScript (e.g. .points[4] for the fifth member of an array called points). Non-existent properties and arrays will be created if possible.", GH_ParamAccess.list);
            pManager[this._idx_inp_address].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            this._idx_outp_object = pManager.AddGenericParameter("Object", "O", "Resulting JSON object, can fed into further ElviDexJSONConstruct components or into a ElviDexDataOutputComponent.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Each address string is tokenised into three kinds of step: "[n]" indexes an array, "."
        /// steps into an object, and a bare name is remembered in lastPropName until the next "["
        /// or "." resolves it. The data is then written at the final position. Later branches see
        /// the changes made by earlier ones, because they all work on the same json_object.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            try
            {
                // Address strings
                List<string> addresses = new List<string>();
                // A missing or null address list becomes empty, and the next check turns it into
                // one empty address.
                if (!DA.GetDataList(this._idx_inp_address, addresses) || addresses == null)
                    addresses = new List<string>();
                // An empty address never enters the parse loop, so the first branch is written at
                // the root and replaces the whole object.
                if (addresses.Count == 0)
                    addresses.Add("");

                // JSON object
                JToken json_object = null;
                // If nothing was supplied, json_object is left null. A JSON null token counts as
                // no object. Otherwise a deep copy is used, so the Replace and Add calls below
                // never alter the token owned by the upstream component.
                if (!DA.GetData(this._idx_inp_object, ref json_object))
                    json_object = null;
                else if (json_object.Type == JTokenType.Null)
                    json_object = null;
                else
                    json_object = json_object.DeepClone();

                // Data
                GH_Structure<IGH_Goo> dataStructure = new GH_Structure<IGH_Goo>();
                // With no data tree, the input (possibly null) is passed through unchanged.
                if (!DA.GetDataTree(this._idx_inp_data, out dataStructure))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No data has been specified, outputting an unmodified JSON object.");
                    DA.SetData(this._idx_outp_object, json_object);
                    return;
                }

                // Only the first min(branches, addresses) pairs are processed. For example, three
                // branches with the default single "" address process only branch 0 at the root.
                int count = dataStructure.PathCount;
                if (addresses.Count != count)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Number of addresses is different from number of data object branches, using the minimum number.");
                    count = Math.Min(count, addresses.Count);
                }

                for (int i = 0; i < count; i++)
                {
                    // A null address entry skips its branch, and the remaining pairs keep their
                    // index alignment.
                    string subAddress = addresses[i];
                    if (subAddress == null)
                        continue;

                    // An empty branch is skipped before its address is walked, so it creates no
                    // placeholders in the tree.
                    var dataList = dataStructure.get_Branch(i);
                    if (dataList.Count == 0)
                        continue;

                    // Message suffix for unique identification of which address entry has been used
                    string gomsuf = " for address string number " + i.ToString() + " \"" + subAddress + "\"";

                    // Last property name
                    string lastPropName = null;
                    // Last object over which the next subaddress should be traversed. Initially the root, later the previously found object.
                    var lastObj = json_object;

                    // Trace of ".points[4]" with no input object. The "." creates a root JObject.
                    // The name step sets lastPropName to "points", and the "[4]" step adds an
                    // empty array under "points", pads it with five nulls and leaves lastObj on
                    // element 4.
                    while (subAddress.Length > 0)
                    {
                        // Array index
                        if (subAddress.Substring(0, 1) == "[")
                        {
                            // The first "]" closes the index, so nested brackets are not
                            // supported.
                            int closingBracketIdx = subAddress.IndexOf("]");
                            if (closingBracketIdx < 0)
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "[ found, but no ] found afterwards" + gomsuf);
                                DA.SetData(this._idx_outp_object, null);
                                return;
                            }
                            // The text strictly between the brackets, e.g. "12" from "[12].x",
                            // must parse as an int.
                            string idxstr = subAddress.Substring(1, closingBracketIdx - 1);
                            int idx = 0;
                            if (!int.TryParse(idxstr, out idx))
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Value between brackets (" + idxstr + ") could not be parsed to an integer index" + gomsuf);
                                DA.SetData(this._idx_outp_object, null);
                                return;
                            }
                            // A negative index is rejected because the padding loop below can only
                            // grow an array towards higher indices.
                            if (idx < 0)
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Specified index is < 0" + gomsuf);
                                DA.SetData(this._idx_outp_object, null);
                                return;
                            }
                            // Drops the "[n]" part and keeps the rest of the address for the next
                            // pass.
                            if (subAddress.Length == closingBracketIdx + 1)
                                subAddress = "";
                            else
                                subAddress = subAddress.Substring(closingBracketIdx + 1, subAddress.Length - closingBracketIdx - 1);

                            // Find object
                            JArray arr = null;
                            // With no pending name, the index applies to lastObj itself. That is
                            // the root for a leading "[n]", or the previous element for chains
                            // like "[1][2]".
                            if (lastPropName == null)
                            {
                                // An absent root becomes an array. A null placeholder left by an
                                // earlier step is swapped for a new array inside its parent, and
                                // the cursor moves to the new array.
                                if (json_object == null)
                                {
                                    json_object = new JArray();
                                    lastObj = json_object;
                                }
                                else if (lastObj.Type == JTokenType.Null)
                                {
                                    var newAns = new JArray();
                                    lastObj.Replace(newAns);
                                    lastObj = newAns;
                                }
                                // The token must be an array at this point. For example, "[0]" on
                                // a root JObject fails.
                                arr = lastObj as JArray;
                                if (arr == null)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Anonymous array not possible" + gomsuf);
                                    DA.SetData(this._idx_outp_object, null);
                                    return;
                                }
                            }
                            else
                            {
                                // With a pending name, lastObj is the object that should own that
                                // property, so it is created or converted to a JObject first.
                                if (json_object == null)
                                {
                                    json_object = new JObject();
                                    lastObj = json_object;
                                }
                                else if (lastObj.Type == JTokenType.Null)
                                {
                                    var newAns = new JObject();
                                    lastObj.Replace(newAns);
                                    lastObj = newAns;
                                }
                                var obj = lastObj as JObject;
                                if (obj == null)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Object not found" + gomsuf);
                                    DA.SetData(this._idx_outp_object, null);
                                    return;
                                }
                                // An existing array under the name is reused and extended, and a
                                // missing one is created empty. Any other existing value is an
                                // error rather than being overwritten.
                                var jarr = obj.GetValue(lastPropName);
                                if (jarr == null)
                                {
                                    jarr = new JArray();
                                    obj.Add(lastPropName, jarr);
                                }
                                arr = jarr as JArray;
                                if (arr == null)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Array not found" + gomsuf);
                                    DA.SetData(this._idx_outp_object, null);
                                    return;
                                }
                                // The name has now been used up by this index step.
                                lastPropName = null;
                            }

                            // Expand array list if index is too large
                            for (int j = arr.Count; j <= idx; j++)
                                arr.Add(new JValue((object)null));

                            // The cursor becomes the element itself. If it is a null placeholder,
                            // a later step or convertBranch replaces it in place.
                            lastObj = arr.ElementAt(idx);
                        }
                        // Subobject
                        else if (subAddress.Substring(0, 1) == ".")
                        {
                            // The "." itself is consumed. A pending name, if any, is resolved
                            // below.
                            subAddress = subAddress.Substring(1);

                            // Either a root JObject is created, or a null placeholder (for example
                            // the slot made for "a" in "a.b") becomes an object in its parent.
                            // This runs before the lastPropName check, so the dot works whether or
                            // not a name is pending.
                            if (json_object == null)
                            {
                                json_object = new JObject();
                                lastObj = json_object;
                            }
                            else if (lastObj.Type == JTokenType.Null)
                            {
                                var newAns = new JObject();
                                lastObj.Replace(newAns);
                                lastObj = newAns;
                            }

                            JObject obj = null;
                            // Without a pending name, the dot only asserts that the cursor is an
                            // object, so a leading "." or a doubled ".." adds no level.
                            if (lastPropName == null)
                            {
                                obj = lastObj as JObject;
                                if (obj == null)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Anonymous object not possible" + gomsuf);
                                    DA.SetData(this._idx_outp_object, null);
                                    return;
                                }
                                // Skips the property lookup because no name is waiting to be
                                // resolved.
                                continue;
                            }
                            else
                            {
                                obj = lastObj as JObject;
                                if (obj == null)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Object not found" + gomsuf);
                                    DA.SetData(this._idx_outp_object, null);
                                    return;
                                }
                            }

                            // Find object
                            var jtok = obj.GetValue(lastPropName);
                            if (jtok == null)
                            {
                                jtok = new JValue((object)null);
                                obj.Add(lastPropName, jtok);
                            }
                            lastObj = jtok;
                            lastPropName = null;
                        }
                        // New property name
                        else if (subAddress.Length > 0)
                        {
                            // A name runs up to whichever comes first of the next "." and the next
                            // "["; if neither occurs, it runs to the end. For "points[4]", that
                            // gives "points".
                            int dotIdx = subAddress.IndexOf(".");
                            if (dotIdx < 0)
                                dotIdx = subAddress.Length;
                            int bracketIdx = subAddress.IndexOf("[");
                            if (bracketIdx >= 0 && bracketIdx < dotIdx)
                                dotIdx = bracketIdx;
                            lastPropName = subAddress.Substring(0, dotIdx);
                            if (lastPropName.Length <= 0)
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Empty property name" + gomsuf);
                                DA.SetData(this._idx_outp_object, null);
                                return;
                            }
                            // Keeps the delimiter in the remainder so the next pass handles it.
                            subAddress = subAddress.Substring(dotIdx);
                            // A name at the very end gets a synthetic "." so the next pass creates
                            // its property slot. For example, "a.b" ends with the cursor on a null
                            // slot under "b".
                            if (subAddress.Length == 0)
                                subAddress = ".";
                        }
                    }

                    // Data insertion
                    if (json_object == null)
                    {
                        lastObj = new JObject();
                        convertBranch(ref dataList, ref lastObj);
                        json_object = lastObj;
                    }
                    else
                    {
                        // This must be read before the call: after JToken.Replace, the old token
                        // is detached and its Parent would read null. A parentless cursor means
                        // the root itself was addressed, so the replacement must be stored in
                        // json_object.
                        bool isRoot = lastObj.Parent == null;
                        convertBranch(ref dataList, ref lastObj);
                        if (isRoot)
                            json_object = lastObj;
                    }
                }

                // Outputs the single tree that has accumulated the insertions from all processed
                // branches.
                DA.SetData(this._idx_outp_object, json_object);
            }
            catch (Exception ex)
            {
                // Any unexpected exception, for example from a cast in convertObject, is reported,
                // and the output is null rather than a partly built tree.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Exception: " + ex.Message);
                DA.SetData(this._idx_outp_object, null);
            }
        }

        /// <summary>
        /// A one-item branch becomes a single converted value. Larger branches become a JArray, so
        /// the branch {1, 2, 3} yields [1, 2, 3]. A parentless target is swapped through the ref
        /// parameter, and any other target is replaced in its parent.
        /// </summary>
        private void convertBranch(ref IList dataList, ref JToken jtok)
        {
            if (dataList.Count == 0)
                return;
            if (dataList.Count == 1)
            {
                // Takes the first and only item through the enumerator.
                IEnumerator e = dataList.GetEnumerator();
                e.MoveNext();
                IGH_Goo goo = e.Current as IGH_Goo;
                if (goo == null)
                    return;
                // If the single item cannot be converted, the target is left untouched, so a
                // placeholder stays JSON null.
                var ans = this.convertObject(goo);
                    if (ans == null)
                        return;
                    if (jtok.Parent == null)
                        jtok = ans;
                    else
                        jtok.Replace(ans);
            }
            else
            {
                var list = new JArray();
                foreach (var v in dataList)
                {
                    // Items that are not IGH_Goo are dropped, which shortens the array.
                    var goo = v as IGH_Goo;
                    if (goo == null)
                        continue;
                    var ans = this.convertObject(goo);
                    // A failed conversion adds a JSON null, so later items keep their positions.
                    if (ans == null)
                        list.Add(new JValue((object)null));
                    else
                        list.Add(ans);
                }
                // As in the single-item case, a root target is reassigned and a nested target is
                // replaced in its parent.
                if (jtok.Parent == null)
                    jtok = list;
                else
                    jtok.Replace(list);
            }
        }

        /// <summary>
        /// Maps one Grasshopper item to JSON. It first asks the goo for its value as a plain
        /// object, then tests for primitives, Rhino geometry and JTokens in turn. Unlisted types
        /// give null, which callers treat as "leave unchanged" or "insert JSON null".
        /// </summary>
        private JToken convertObject(IGH_Goo goo)
        {
            object ans = null;
            if (!goo.CastTo(out ans))
                return null;

            JToken ansTok = null;
            // Booleans, the listed integer types, float, double and string are wrapped directly as
            // JSON values. Types not listed here, such as ulong or decimal, fall through to null.
            if (ans is bool)
            {
                ansTok = new JValue(ans);
            }
            else if (ans is byte)
            {
                ansTok = new JValue(ans);
            }
            else if (ans is sbyte)
            {
                ansTok = new JValue(ans);
            }
            else if (ans is short)
            {
                ansTok = new JValue(ans);
            }
            else if (ans is int)
            {
                ansTok = new JValue(ans);
            }
            else if (ans is uint)
            {
                ansTok = new JValue(ans);
            }
            else if (ans is ushort)
            {
                ansTok = new JValue(ans);
            }
            else if (ans is long)
            {
                ansTok = new JValue(ans);
            }
            else if (ans is float)
            {
                ansTok = new JValue(ans);
            }
            else if (ans is double)
            {
                ansTok = new JValue(ans);
            }
            else if (ans is string)
            {
                ansTok = new JValue(ans);
            }
            else if (ans is Guid)
            {
                // GUIDs are written as their default string form.
                ansTok = new JValue(((Guid)ans).ToString());
            }
            else if (ans is Point2d)
            {
                var pt = (Point2d)ans;
                // Points and vectors become bare coordinate arrays with no type tag, so a Point2d
                // and a Vector2d with equal values give identical JSON.
                ansTok = new JArray(pt.X, pt.Y);
            }
            else if (ans is Vector2d)
            {
                var pt = (Vector2d)ans;
                ansTok = new JArray(pt.X, pt.Y);
            }
            else if (ans is Point3d)
            {
                var pt = (Point3d)ans;
                ansTok = new JArray(pt.X, pt.Y, pt.Z);
            }
            else if (ans is Point3f)
            {
                var pt = (Point3f)ans;
                ansTok = new JArray(pt.X, pt.Y, pt.Z);
            }
            else if (ans is Vector3d)
            {
                var v = (Vector3d)ans;
                ansTok = new JArray(v.X, v.Y, v.Z);
            }
            else if (ans is Vector3f)
            {
                var v = (Vector3f)ans;
                ansTok = new JArray(v.X, v.Y, v.Z);
            }
            else if (ans is Point4d)
            {
                var v = (Point4d)ans;
                ansTok = new JArray(v.X, v.Y, v.Z, v.W);
            }
            else if (ans is PointF)
            {
                var v = (PointF)ans;
                ansTok = new JArray(v.X, v.Y);
            }
            else if (ans is Color)
            {
                // Colours are tagged as {"color":[r,g,b]}. The alpha channel is not written.
                var color = (Color)ans;
                ansTok = JObject.FromObject(new { color = new uint[] { color.R, color.G, color.B } });
            }
            else if (ans is Box)
            {
                // A box is written as its plane (origin, X axis, Y axis) plus the three intervals
                // that bound it along those axes, so the extents are relative to the plane, not
                // world coordinates.
                var box = (Box)ans;
                var bpl = box.Plane;
                var origin = bpl.Origin;
                var xaxis = bpl.XAxis;
                var yaxis = bpl.YAxis;
                ansTok = JObject.FromObject(new
                {
                    box = new
                    {
                        plane = new double[][]
                        {
                            new double[] { origin.X, origin.Y, origin.Z },
                            new double[] { xaxis.X, xaxis.Y, xaxis.Z },
                            new double[] { yaxis.X, yaxis.Y, yaxis.Z }
                        },
                        boundingbox = new double[][]
                        {
                            new double[] { box.X.Min, box.X.Max },
                            new double[] { box.Y.Min, box.Y.Max },
                            new double[] { box.Z.Min, box.Z.Max }
                        }
                    }
                });
            }
            else if (ans is Interval)
            {
                var interval = (Interval)ans;
                // Written as [min, max].
                ansTok = JObject.FromObject(new { interval = new double[] { interval.Min, interval.Max } });
            }
            else if (ans is Line)
            {
                var line = (Line)ans;
                var from = line.From;
                var to = line.To;
                // Written as start and end point arrays.
                ansTok = JObject.FromObject(new { line = new double[][] { new double[] { from.X, from.Y, from.Z }, new double[] { to.X, to.Y, to.Z } } });
            }
            else if (ans is Circle)
            {
                var circle = (Circle)ans;
                var c = circle.Center;
                var r = circle.Radius;
                // Only the centre and radius are written. The circle's plane orientation is not
                // included.
                ansTok = JObject.FromObject(new { circle = new { center = new double[] { c.X, c.Y, c.Z }, radius = r } });
            }
            else if (ans is PolylineCurve)
            {
                var pl = (PolylineCurve)ans;
                // The control points are copied into a Polyline, and each one is then written as
                // an [x, y, z] array.
                var polyline = new Polyline(pl.PointCount);
                for (int i = 0; i < pl.PointCount; i++)
                    polyline.Add(pl.Point(i));
                ansTok = JObject.FromObject(new { polyline = new { points = polyline.Select(p => new double[] { p.X, p.Y, p.Z }) } });
            }
            else if (ans is Ray3d)
            {
                var ray = (Ray3d)ans;
                var pos = ray.Position;
                var dir = ray.Direction;
                // Written as position, then direction.
                ansTok = JObject.FromObject(new { ray = new double[][] { new double[] { pos.X, pos.Y, pos.Z }, new double[] { dir.X, dir.Y, dir.Z } } });
            }
            else if (ans is Plane)
            {
                var plane = (Plane)ans;
                var org = plane.Origin;
                var x = plane.XAxis;
                var y = plane.YAxis;
                // Written as origin, X axis and Y axis. The normal is not written, but it follows
                // from the two axes.
                ansTok = JObject.FromObject(new { plane = new double[][] { new double[] { org.X, org.Y, org.Z }, new double[] { x.X, x.Y, x.Z }, new double[] { y.X, y.Y, y.Z } } });
            }
            else if (ans is Transform)
            {
                var xform = (Transform)ans;
                // Each inner array holds one matrix column (M00, M10, M20, M30 first), so the
                // layout is column-major. A translation by (5, 0, 0) puts 5 at the start of the
                // fourth inner array.
                ansTok = JObject.FromObject(new
                {
                    xform = new double[][] {
                        new double[]{ xform.M00, xform.M10, xform.M20, xform.M30 },
                        new double[]{ xform.M01, xform.M11, xform.M21, xform.M31 },
                        new double[]{ xform.M02, xform.M12, xform.M22, xform.M32 },
                        new double[]{ xform.M03, xform.M13, xform.M23, xform.M33 }
                    }
                });
            }
            else if (ans is NurbsCurve)
            {
                var curve = (NurbsCurve)ans;
                // The two branches differ only in the weights array, which is written only for
                // rational curves.
                if (curve.IsRational)
                {
                    ansTok = JObject.FromObject(new
                    {
                        nurbscurve = new
                        {
                            isrational = curve.IsRational,
                            order = curve.Order,
                            pointcount = curve.Points.Count,
                            knots = curve.Knots.ToArray(),
                            points = curve.Points.Select(p =>
                                    new double[] { p.Location.X, p.Location.Y, p.Location.Z }
                                ),
                            weights = curve.Points.Select(p => p.Weight)
                        }
                    });
                }
                else
                {
                    ansTok = JObject.FromObject(new
                    {
                        nurbscurve = new
                        {
                            isrational = curve.IsRational,
                            order = curve.Order,
                            pointcount = curve.Points.Count,
                            knots = curve.Knots.ToArray(),
                            points = curve.Points.Select(p =>
                                    new double[] { p.Location.X, p.Location.Y, p.Location.Z }
                                )
                        }
                    });
                }
            }
            else if (ans is NurbsSurface)
            {
                var surface = (NurbsSurface)ans;
                if (surface.IsRational)
                {
                    // Orders and point counts are written as [U, V] pairs, with U knots in knots1
                    // and V knots in knots2. Points and weights follow the enumeration order of
                    // surface.Points as one flat list.
                    ansTok = JObject.FromObject(new
                    {
                        nurbssurface = new
                        {
                            isrational = surface.IsRational,
                            order = new int[]{ surface.OrderU, surface.OrderV },
                            pointcount = new int[] { surface.Points.CountU, surface.Points.CountV },
                            knots1 = surface.KnotsU.ToArray(),
                            knots2 = surface.KnotsV.ToArray(),
                            points = surface.Points.Select(p =>
                                    new double[] { p.Location.X, p.Location.Y, p.Location.Z }
                                ),
                            weights = surface.Points.Select(p => p.Weight)
                        }
                    });
                }
                else
                {
                    ansTok = JObject.FromObject(new
                    {
                        nurbssurface = new
                        {
                            isrational = surface.IsRational,
                            order = new int[] { surface.OrderU, surface.OrderV },
                            pointcount = new int[] { surface.Points.CountU, surface.Points.CountV },
                            knots1 = surface.KnotsU.ToArray(),
                            knots2 = surface.KnotsV.ToArray(),
                            points = surface.Points.Select(p =>
                                    new double[] { p.Location.X, p.Location.Y, p.Location.Z }
                                )
                        }
                    });
                }
            }
            else if (ans is JToken)
            {
                // A JToken, such as the output of another construct component, is inserted as the
                // token itself, without conversion.
                return ans as JToken;
            }
            else
                return null;

            return ansTok;
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ConstructJSON_24;
        /// <summary>
        /// Grasshopper uses this fixed GUID to recognise the component in saved definitions, so
        /// changing it would orphan existing instances.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{58075A2F-14F0-491E-BC73-3AEB395B4E6A}");
    }
}
