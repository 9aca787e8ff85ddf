/*
 * Turns a single JSON text into a JObject and passes it on as one generic item, the form
 * ElviDexJSONAccessComponent reads from its Object input. Before output, the parsed object goes
 * through NewtonsoftJsonUtils.RemoveOrReplaceUndefined with false as its second argument. A
 * missing, null or unparsable string yields a warning and a null output.
 */
using System;
using System.Drawing;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using Newtonsoft.Json.Linq;
using DalraDor.Utilities;

namespace DalraDor
{
	public class ElviDexJSONParseComponent : GH_Component
	{
		public ElviDexJSONParseComponent()
		  : base("Parse JSON", "ParseJSON", "Parses a JSON string into a custom object whose members can be accessed using ElviDexJSONAccess components.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200BJSON")
		{
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("JSON", "J", "The JSON string to parse.", GH_ParamAccess.item);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddGenericParameter("Object", "O", "Custom object as parsed from JSON string.", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			string inputString = null;
			// A missing or null input stops here with a warning and a null output rather than an
			// error.
			if(!DA.GetData(0, ref inputString) || inputString == null)
			{
				this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "JSON string not found.");
				DA.SetData(0, null);
				return;
			}
			
			JObject outputObject = null;
			try{
				// JObject.Parse accepts only a JSON object at the root, so text such as "[1,2]" or
				// "5" throws and is reported below.
				outputObject = JObject.Parse(inputString);
				NewtonsoftJsonUtils.RemoveOrReplaceUndefined(outputObject, false);
			}
			catch (Exception e) {
				this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Error parsing JSON string: " + e.Message);
				DA.SetData(0, null);
				return;
			}

			DA.SetData(0, outputObject);
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.ParseJSON_24;
			}
		}

		public override Guid ComponentGuid
		{
			get { return new Guid("b04d2564-70f9-427a-bf14-96dc8a369b42"); }
		}
	}
}
