/*
 * Resolves JavaScript-style address strings against JSON objects and outputs the values found as a
 * Grasshopper data tree. SolveInstance pairs every input object with every address string and
 * writes each result under the path {object index; address index}. Each address is consumed one
 * segment at a time, either a bracketed array index or a dotted property name, descending from the
 * object's root. A resolved JSON array is expanded into deeper branches by listToTree and
 * processOneObject, while a single value is converted by CastToGhType. A failure for one pair
 * leaves a warning and a null at its path without stopping the other pairs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using Newtonsoft.Json.Linq;

namespace DalraDor
{
	public class ElviDexJSONAccessComponent : GH_Component
	{
		/// <summary>
		/// Parameter indices recorded at registration so SolveInstance reads and writes the right
		/// slots.
		/// </summary>
		private int _idx_inp_object;
		private int _idx_inp_address;

		private int _idx_outp_custom_object;

		public ElviDexJSONAccessComponent()
		  : base("Access JSON", "AccessJSON", "Allows access to individual properties of an object output by a ElviDexJSONParse component.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200BJSON")
		{
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			_idx_inp_object = pManager.AddGenericParameter("Object", "O", "Custom object parsed from JSON using a ElviDexJSONParse component.", GH_ParamAccess.list);
			_idx_inp_address = pManager.AddTextParameter("AddressString", "A", "String defining which part of the object to access. Syntax equivalent to how you would access a member in JavaScript (e.g. .points[4] for the fifth member of an array called points).", GH_ParamAccess.list);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			_idx_outp_custom_object = pManager.AddGenericParameter("Property", "P", "Chosen property of the JSON object.", GH_ParamAccess.tree);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{

			try {
				List<string> addressStrings = new List<string>();
				// A missing address list stops the solve with a remark and a null output instead
				// of an empty tree.
				if(!DA.GetDataList(_idx_inp_address, addressStrings) || addressStrings == null) {
					this.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "AddressString input not found.");
					DA.SetData(_idx_outp_custom_object, null);
					return;
				}

				List<Newtonsoft.Json.Linq.JObject> objectStrings = new List<Newtonsoft.Json.Linq.JObject>();
				if(!DA.GetDataList(_idx_inp_object, objectStrings) || objectStrings == null) {
					this.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Object input not found.");
					DA.SetData(_idx_outp_custom_object, null);
					return;
				}


				// Branches are keyed {iObj; iAdd}, e.g. the result of address 2 on object 0 goes
				// to {0;2}, and array results add further levels below that.
				DataTree<Object> treeOut = new DataTree<Object>();

				for(int iObj = 0; iObj < objectStrings.Count; ++iObj) {
					Object currentObject = objectStrings[iObj];

					// null object used to give multiple output (for multiple address strings), empty otherwise
					if(currentObject == null) {
						for(int iAdd = 0; iAdd < addressStrings.Count; ++iAdd) {
							List<int> index_arr = new List<int>();
							index_arr.Add(iObj);
							index_arr.Add(iAdd);

							treeOut.Add(null, new GH_Path(index_arr.ToArray()));
						}
						continue;
					}


					for(int iAdd = 0; iAdd < addressStrings.Count; ++iAdd) {
						// Restarts from the root object for every address, because the walk below
						// replaces currentObject as it descends.
						currentObject = objectStrings[iObj];

						string addressString = addressStrings[iAdd];

						// A null address is skipped without writing any branch for this pair.
						if(addressString == null) {
							continue;
						}

						try {
							string errorMsgAppend = " for address string number " + iAdd.ToString() + " \"" + addressString + "\"";

							// depth is limited to avoid infinite loop (shouldn't occur, but just to be sure)
							bool success = false;
							// Each pass consumes one segment: ".points[4].x" takes three passes,
							// where "points" leaves "[4].x", "[4]" leaves ".x", and "x" leaves the
							// empty string that ends the walk. An address with more than 20
							// segments falls through to the depth warning. An empty address makes
							// Substring(0, 1) throw, and the catch below turns that into a null
							// entry.
							for(int depth = 0; depth < 20; ++depth) {
								if(addressString.Substring(0, 1) == "[") {
									JArray currentObjectAsArray = currentObject as JArray;
									if(!(currentObject is JArray)) {
										throw new Exception("[ found, but object is not array" + errorMsgAppend);
									}

									// find closing bracket of access
									int closeBracketIndex = addressString.IndexOf("]");
									if(closeBracketIndex < 0) {
										throw new Exception("[ found, but no ] found afterwards" + errorMsgAppend);
									}

									// value between brackets
									string indexString = addressString.Substring(1, closeBracketIndex - 1);

									// integer index
									int indexInteger = 0;
									if(!int.TryParse(indexString, out indexInteger)) {
										throw new Exception("Value between brackets (" + indexString + ") could not be parsed to an integer index" + errorMsgAppend);
									}

									if(indexInteger < 0) {
										throw new Exception("Specified index is < 0" + errorMsgAppend);
									}

									// Rejects any index at or past the end, e.g. index 3 on a
									// three-element array.
									if(currentObjectAsArray.Count < indexInteger + 1) {
										throw new Exception("Specified index is larger than array" + errorMsgAppend);
									}

									// remove bracket access from address line
									if(addressString.Length == closeBracketIndex + 1) {
										addressString = "";
									} else {
										addressString = addressString.Substring(closeBracketIndex + 1, addressString.Length - closeBracketIndex - 1);
									}

									// access array
									currentObject = currentObjectAsArray.ElementAt(indexInteger);
								}
								else if(addressString.Length > 0) {
									// remove leading dot, which is only necessary when chaining multiple commands
									if(addressString.Substring(0, 1) == ".") {
										addressString = addressString.Substring(1);
									}


									// remove property access from string
									int nextAccessIndex = addressString.IndexOf(".");
									if(nextAccessIndex < 0) {
										nextAccessIndex = addressString.Length;
									}

									int nextArrayAccessIndex = addressString.IndexOf("[");
									if(nextArrayAccessIndex >= 0 && nextArrayAccessIndex < nextAccessIndex) {
										nextAccessIndex = nextArrayAccessIndex;
									}

									// property name
									string propertyName = addressString.Substring(0, nextAccessIndex);

									// Catches addresses such as ".." or ".[0]", where nothing
									// stands between the separators once the leading dot is
									// removed.
									if(propertyName.Length <= 0) {
										throw new Exception("Empty property name" + errorMsgAppend);
									}


									// Unwraps a GH_ObjectWrapper through reflection on its Value
									// property so the JObject test below sees the wrapped object.
									if(currentObject.GetType().Name == "GH_ObjectWrapper") {
										var prop = currentObject.GetType().GetProperty("Value");
										currentObject = prop.GetValue(currentObject, null);
									}

									JObject currentObjectAsObj = currentObject as JObject;
									if(!(currentObject is JObject)) {

										throw new Exception("Object not found" + errorMsgAppend);
									}

									if(currentObjectAsObj.Property(propertyName) == null) {
										throw new Exception("Property with name " + propertyName + " not found" + errorMsgAppend);
									}



									// remove object access from address line
									if(addressString.Length == nextAccessIndex) {
										addressString = "";
									} else {
										addressString = addressString.Substring(nextAccessIndex, addressString.Length - nextAccessIndex);
									}



									// access object
									currentObject = currentObjectAsObj.Property(propertyName).Value;

									if(currentObject == null) {
										throw new Exception("Error accessing property " + propertyName + errorMsgAppend);
									}
								}



								// reached end of address line, add output and abort depth loop
								if(addressString.Length < 1) {

									List<int> index_arr = new List<int>();
									index_arr.Add(iObj);
									index_arr.Add(iAdd);

									// Array results are expanded by listToTree beneath {iObj;
									// iAdd}, so nested arrays become deeper branches, and are then
									// merged into the output tree.
									if(currentObject is JArray) {
										JArray arrayToConvert = (JArray)currentObject;

										bool noneAndHoles = true;

										var convertedTree = listToTree(arrayToConvert, noneAndHoles, index_arr);

										treeOut.MergeTree(convertedTree);
									}
									else {
										// Anything else becomes a single item, with JSON scalars
										// turned into Grasshopper types by CastToGhType.
										treeOut.Add(CastToGhType(currentObject), new GH_Path(index_arr.ToArray()));
									}

									success = true;
									break;
								}
							}

							// Only reached when the 20 passes run out before the address is
							// consumed; the pair still gets a null entry.
							if(!success) {
								this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Property depth too high. Aborting.");
								List<int> index_arr = new List<int>();
								index_arr.Add(iObj);
								index_arr.Add(iAdd);

								treeOut.Add(null, new GH_Path(index_arr.ToArray()));
							}
						}
						catch(Exception e) {
							// Each failed pair gets two warnings and then a null at its path, so
							// its branch still exists.
							this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, e.Message);
							this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, string.Format("Error accessing address string number {0} in object number {1}", iAdd, iObj));

							List<int> index_arr = new List<int>();
							index_arr.Add(iObj);
							index_arr.Add(iAdd);

							treeOut.Add(null, new GH_Path(index_arr.ToArray()));
						}
					}
				}

				DA.SetDataTree(_idx_outp_custom_object, treeOut);
				return;

			}
			catch(Exception e) {
				this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Exception: " + e.Message);
				DA.SetData(_idx_outp_custom_object, null);
				return;
			}
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.AccessJSON_24;
			}
		}

		public override Guid ComponentGuid
		{
			get { return new Guid("A3472020-324A-43F7-B885-949609F2632B"); }
		}

		/// <summary>
		/// Maps JSON strings, booleans, integers and floats to GH_String, GH_Boolean and GH_Number
		/// (integers as doubles), and maps JSON null to null. Objects, arrays, other token types
		/// and any non-JToken input are returned unchanged.
		/// </summary>
		private Object CastToGhType(Object obj) {
			if(obj is JToken) {
				JToken token = (JToken)obj;
				switch(token.Type) {
					case JTokenType.String:
						return new GH_String(((JValue)token).Value<string>());
					case JTokenType.Boolean:
						return new GH_Boolean(((JValue)token).Value<Boolean>());
					case JTokenType.Integer:
					case JTokenType.Float:
						return new GH_Number(((JValue)token).Value<double>());
					case JTokenType.Null:
						return null;

				}
			}

			return obj;
		}



		
		/// <summary>
		/// Returns an empty tree for a null array; otherwise fills a new tree by recursion starting
		/// at basePath.
		/// </summary>
		private DataTree<Object> listToTree(JArray inputList, bool noneAndHoles, List<int> basePath)
		{
			DataTree<object> tree = new DataTree<object>();
			if(inputList == null)
			{
				return tree;
			}

			processOneObject(inputList, ref tree, basePath, noneAndHoles);

			return tree;
		}

		/// <summary>
		/// Writes every scalar and object of one array level at the path given by track, and
		/// recurses into nested arrays with their element index appended. For [[1,2],3] at {0;1},
		/// this puts 1 and 2 at {0;1;0} and 3 at {0;1}. JValues are added as their raw .NET values,
		/// not passed through CastToGhType.
		/// </summary>
		private void processOneObject(object input, ref DataTree<object> tree, List<int> track, bool noneAndHoles)
		{
			GH_Path pth = new GH_Path(track.ToArray());
			if(input is System.Collections.IEnumerable enumerable)
			{
				// When noneAndHoles is set, an empty array still gets its branch created, so it
				// shows up as an empty branch rather than vanishing.
				if(!enumerable.GetEnumerator().MoveNext() && noneAndHoles)
				{
					tree.EnsurePath(pth);
					return;
				}

				// A fresh enumerator is taken because the emptiness test above already advanced
				// the first one.
				System.Collections.IEnumerator e = enumerable.GetEnumerator();
				e.Reset();

				// go through all indices of enumerable
				int index = 0;
				while(e.MoveNext())
				{

					object o = e.Current;

					if(o is Newtonsoft.Json.Linq.JArray)
					{
						// add next index into path and evaluate enumerable of next deeper levle
						List<int> newTrack = new List<int>(track);
						newTrack.Add(index);
						processOneObject(o, ref tree, newTrack, noneAndHoles);
					}
					else if(o is Newtonsoft.Json.Linq.JObject)
					{
						JObject jObj = (JObject)o;
						tree.Add(jObj, pth);
					}
					else if(o is Newtonsoft.Json.Linq.JValue)
					{
						JValue jVal = (JValue)o;
						tree.Add(jVal.Value, pth);
					}
					else if(noneAndHoles)
					{
						tree.Add(null, pth);
					}

					index++;
				}

			}

		}
	}
	
}
