/*
 * A Grasshopper component that takes a list of parsed JSON objects and a list of JavaScript-style
 * address strings, and returns for every object/address pair the value that the address points to.
 * SolveInstance walks each address one segment at a time: a ".name" step reads a JObject property
 * and a "[n]" step indexes a JArray. The result is filed in a data tree under the branch {input
 * index; address index}. When the value reached is itself an array, listToTree and
 * processOneObject spread it into that branch and into deeper sub-branches, recursing into nested
 * arrays. Any error clears the whole output and stops the solve.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Newtonsoft.Json.Linq;
using Grasshopper.Kernel.Data;

namespace DalraDor
{
  /// <summary>
  /// If you get an error referring to an obsolete component, this is your component.
  /// Please do not use it, but use the successor component ElviDexJSONAccessComponent.
  /// </summary>
  [Obsolete("Use ElviDexJSONAccessComponent")]
  public class ElviDexJSONAccessComponentObsolete : GH_Component
    {
        /// <summary>
        /// These hold the positions returned by the param managers at registration, and
        /// SolveInstance uses them to read and write those params.
        /// </summary>
        private int _idx_inp_object;
        private int _idx_inp_address;
        private int _idx_outp_custom_object;
        public ElviDexJSONAccessComponentObsolete()
          : base("ElviDexJSONAccess", "SDJSONAccess",
              "Allows access to individual properties of an object output by a ElviDexJSONParse component.",
              "ElviDex", "​​​​​​JSON")
        {
        }
        /// <summary>
        /// Hidden keeps the component off the toolbar.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
    // List access hands SolveInstance every object at once, so it can pair each object with each
    // address itself.
    _idx_inp_object = pManager.AddGenericParameter("Object", "O", "Custom object parsed from JSON using a ElviDexJSONParse component.", GH_ParamAccess.list);
    _idx_inp_address = pManager.AddTextParameter("AddressString", "A", "String defining which part of the object to access. Syntax equivalent to how you would access a member in JavaScript (e.g. .points[4] for the fifth member of an array called points).", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The output is a tree because each object/address pair gets its own branch, and array
            // results expand further below it.
            _idx_outp_custom_object = pManager.AddGenericParameter("Property", "P", "Chosen property of the JSON object.", GH_ParamAccess.tree);
        }
       

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            try
            {

                // A missing or unreadable address input ends the solve with a warning and a null
                // output, not an error.
                List<string> address = new List<string>();
                if (
        !DA.GetDataList<string>(_idx_inp_address, address)
        || address == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "AddressString input not found.");
                    DA.SetData(_idx_outp_custom_object, null);
                    return;
                }

                List<JObject> objects = new List<JObject>();
                if (
        !DA.GetDataList<JObject>(_idx_inp_object, objects)
        || objects == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Object input not found.");
                    DA.SetData(_idx_outp_custom_object, null);
                    return;
                }

                DataTree<object> resultTree = new DataTree<object>();


                // Objects form the outer loop and addresses the inner one. A null object is
                // skipped entirely, so it produces no branches and leaves a gap in the first path
                // index.
                for (int indexInput = 0; indexInput<objects.Count; indexInput++)
                {
                    object obj = objects[indexInput];
                    if (obj == null)
                    {
                        continue;
                    }

                    for (int indexAddress = 0; indexAddress < address.Count; indexAddress++)
                    {

                        // Traversal overwrites obj, so it is reset for each address; otherwise the
                        // second address would start where the first one ended.
                        obj = objects[indexInput];
                        string address_str = address[indexAddress];
                        if (address_str == null)
                        {
                            continue;
                        }

                        // This suffix is appended to every error message below so the failing
                        // address can be identified.
                        string debuggingStr = " for address string number " + indexAddress + " \"" + address_str + "\"";

                        // traverse the nested JObjects as specified by the address 
                        bool success = false;
                        // Each pass consumes exactly one segment, either one ".name" or one "[n]",
                        // so ".a.b[0]" takes three passes. An address with more than 10 segments
                        // never empties and falls through to the depth error. An empty address
                        // matches neither branch and returns the object itself.
                        for (int i = 0; i < 10; i++) // only do this 10 times (corresponds to a maximum of depth of object)
                        {
                            // The index check comes first so a remainder such as "[4]", left over
                            // from "points[4]", is read as an array index.
                            if (address_str.StartsWith("[")) // it is an index into a JSON object's array
                            {
                                JArray jarr = obj as JArray;
                                if (jarr == null)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "[ found, but object is not array" + debuggingStr);
                                    DA.SetData(_idx_outp_custom_object, null);
                                    return;
                                }

                                // This finds the first "]" in the string, and the index text lies
                                // between position 1 and it. For "[4].x", index_of_bracket is 2
                                // and index_str is "4".
                                int index_of_bracket = address_str.IndexOf("]");
                                if (index_of_bracket < 0)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "[ found, but no ] found afterwards" + debuggingStr);
                                    DA.SetData(_idx_outp_custom_object, null);
                                    return;
                                }

                                string index_str = address_str.Substring(1, index_of_bracket - 1);

                                int index = 0;
                                if (!int.TryParse(index_str, out index))
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Value between brackets (" + index_str + ") could not be parsed to an integer index" + debuggingStr);
                                    DA.SetData(_idx_outp_custom_object, null);
                                    return;
                                }
                                if (index < 0)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Specified index is < 0" + debuggingStr);
                                    DA.SetData(_idx_outp_custom_object, null);
                                    return;
                                }
                                // This requires index to be at most Count-1. For a 5-element
                                // array, index 4 passes and 5 fails.
                                if (jarr.Count < index + 1)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Specified index is larger than array" + debuggingStr);
                                    DA.SetData(_idx_outp_custom_object, null);
                                    return;
                                }

                                // The remainder is everything after "]": ".x" for "[4].x", and
                                // empty for "[4]".
                                if (address_str.Length == index_of_bracket + 1)
                                {
                                    address_str = "";
                                }
                                else
                                {
                                    address_str = address_str.Substring(index_of_bracket + 1, address_str.Length - index_of_bracket - 1);
                                }

                                // ElementAt from LINQ enumerates the array up to the given
                                // position.
                                obj = jarr.ElementAt(index);
                            }
                            else if (address_str.Length > 0) // check for a dot to start, and skip this
                            {
                                // The leading dot is optional, so "points" and ".points" address
                                // the same property.
                                if (address_str.Substring(0, 1) == ".") { address_str = address_str.Substring(1); }


                                // The property name ends at the earlier of the next "." or "[", or
                                // at the end of the string. For "points[4]", no dot gives 9, the
                                // bracket gives 6, so the name is "points" and "[4]" remains.
                                int next_point_opening_bracket = address_str.IndexOf(".");
                                if (next_point_opening_bracket < 0)
                                {
                                    next_point_opening_bracket = address_str.Length;
                                }

                                // Check if there are any brackets closer than the next point
                                int next_closing_bracket = address_str.IndexOf("[");
                                if ((next_closing_bracket >= 0) && (next_closing_bracket < next_point_opening_bracket))
                                {
                                    next_point_opening_bracket = next_closing_bracket;
                                }


                                string property_name = address_str.Substring(0, next_point_opening_bracket);
                                // This occurs for addresses such as ".." or ".[0]".
                                if (property_name.Length <= 0)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Empty property name" + debuggingStr);
                                    DA.SetData(_idx_outp_custom_object, null);
                                    return;
                                }

                                // If the JSON object is wrapped in a Goo, unwrap it
                                if (obj.GetType().Name == "GH_ObjectWrapper")
                                {
                                    // A wrapper is recognised by its type name, and its Value is
                                    // read through reflection just before the JObject cast.
                                    obj = obj.GetType().GetProperty("Value").GetValue(obj, null);
                                }

                                JObject jobj = obj as JObject;
                                if (jobj == null)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Object not found" + debuggingStr);
                                    DA.SetData(_idx_outp_custom_object, null);
                                    return;
                                }
                                // Lookup is by exact property name.
                                if (jobj.Property(property_name) == null)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Property with name " + property_name + " not found" + debuggingStr);
                                    DA.SetData(_idx_outp_custom_object, null);
                                    return;
                                }

                                // The remainder keeps its leading "." or "[" so the next pass can
                                // dispatch on it.
                                if (address_str.Length == next_point_opening_bracket)
                                {
                                    address_str = "";
                                }
                                else
                                {
                                    address_str = address_str.Substring(next_point_opening_bracket, address_str.Length - next_point_opening_bracket);
                                }

                                obj = jobj.Property(property_name).Value;
                                if (obj == null)
                                {
                                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error accessing property " + property_name + debuggingStr);
                                    DA.SetData(_idx_outp_custom_object, null);
                                    return;
                                }

                            }

                            // Once the address is fully consumed, the value is emitted. Object 2
                            // with address 1 goes to path {2;1}.
                            if (address_str.Length < 1)
                            {
                                List<int> path_loc = new List<int>();
                                path_loc.Add(indexInput);
                                path_loc.Add(indexAddress);
                                // Arrays are expanded rather than stored whole. noneAndHoles is
                                // true, so an empty array still creates its branch, and tokens
                                // that are not arrays, objects or values become null entries.
                                if(obj is JArray)
                                {
                                    JArray jarr = (JArray)obj;
                                    bool noneAndHoles = true;
                                    DataTree<object> tr = listToTree(jarr, noneAndHoles, path_loc);
                                    resultTree.MergeTree(tr);
                                    success = true;
                                    break;
                                }

                                // A non-array result is stored as the token itself; unlike
                                // elements inside arrays, a JValue here is not unwrapped to its
                                // raw value.
                                resultTree.Add(obj, new GH_Path(path_loc.ToArray()));
                                success = true;
                                break;
                            }
                        }

                        // success stays false only when all 10 passes ran without consuming the
                        // address.
                        if (!success)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Property depth too high. Aborting.");
                            DA.SetData(_idx_outp_custom_object, null);
                            return;
                        }
                    }

                }


                // The tree is written only after every pair has succeeded. Each error path above
                // returns first with a null output, discarding any results already collected.
                DA.SetDataTree(_idx_outp_custom_object, resultTree);


            }
            catch (Exception e)
            {
                // Any exception thrown during the solve becomes an error message and a null output
                // instead of propagating.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Exception: " + e.Message);
                DA.SetData(_idx_outp_custom_object, null); return;
            }
        }


        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.sd_json_access_24x24;
            }
        }
        /// <summary>
        /// Grasshopper identifies saved components by this GUID, so changing it would stop existing
        /// definitions from binding to this class.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("56b7be53-5183-4343-bed7-c222a50b769a"); }
        }


        // for recursive processing of JSON object of arbitrary depth.

        // track: include the path to this particular input as specified by input addresses, e.g. outer branch 1 represents input 1, second outer branch represents evaluation of address string B
        public DataTree<object> listToTree(JArray inputList, bool noneAndHoles, List<int>  basePath)
        {
            DataTree<object> result = new DataTree<object>();
            // A null array yields an empty tree with no branch at all.
            if (inputList == null) return result;

            // The tree is passed by ref, and processOneObject adds into it, recursing as needed.
            processOneObject(inputList, ref result, basePath, noneAndHoles);
            return result;
        }

        // track: include the path to this particular input as specified by input addresses, e.g. outer branch 1 represents input 1, second outer branch represents evaluation of address string B
        public void processOneObject(object input, ref DataTree<object> tree, List<int> track, bool noneAndHoles)
                {
                    // The array's direct non-array elements all share branch p, which is the track
                    // itself; nested arrays go to track plus their position.
                    GH_Path p = new GH_Path(track.ToArray());
                    System.Collections.IEnumerable values = input as System.Collections.IEnumerable;
                    if (values != null)
                    {
                        // The non-short-circuit "&" always runs MoveNext. An empty array with
                        // noneAndHoles still gets its branch created. An empty array without it
                        // falls to the else branch, whose loop adds nothing.
                        if (!values.GetEnumerator().MoveNext() & noneAndHoles)
                        {

                            tree.EnsurePath(p);
                        }
                        else
                        {
                            // A fresh enumerator is taken because the one used for the emptiness
                            // check has already advanced.
                            var iter = values.GetEnumerator();
                            iter.Reset();
                            // count advances for every element, not only arrays, so a sub-branch
                            // index equals the nested array's position. For [1,[2,3],4] with track
                            // {0;1}, 1 and 4 land in {0;1} and 2 and 3 land in {0;1;1}.
                            int count = 0;
                            while (iter.MoveNext())
                            {
                                var currentValue = iter.Current;
                                if (currentValue is JArray)
                                {
                                    List<int> newTrack = new List<int>(track);
                                    newTrack.Add(count);
                                    processOneObject(currentValue, ref tree, newTrack, noneAndHoles);
                                }
                                else if (currentValue is JObject)
                                {

                                    JObject obj = (JObject)currentValue;


                                    // JObjects are added whole, not expanded.
                                    tree.Add(obj, p);
                                }
                                else if (currentValue is JValue)
                                {

                                    JValue val = (JValue)currentValue;

                                    // A JValue is unwrapped to its underlying CLR value before
                                    // being added.
                                    tree.Add(val.Value, p);
                                }
                                else if (noneAndHoles)
                                {
                                    // Other token kinds become null placeholders so they still
                                    // occupy a slot in the branch.
                                    tree.Add(null, p);

                                }

                                count++;
                            }
                        }
                    }
                }

    }


}
