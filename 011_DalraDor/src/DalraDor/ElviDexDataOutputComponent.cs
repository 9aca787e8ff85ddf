/*
 * Declares a Grasshopper component with a single tree-access generic input named Data and no
 * outputs. Its solve step never reads that input. It only checks whether the component's nickname
 * is still the default, and shows a prompt on the canvas until the component is renamed.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Components;
using System;

namespace DalraDor
{
    public class ElviDexDataOutputComponent : GH_Component
    {
		/// <summary>
		/// Default nickname passed to the base constructor; SolveInstance compares against it to
		/// detect a component that has not been renamed.
		/// </summary>
		private static string defaultNickname = "DataOutput";

		public ElviDexDataOutputComponent()
		  : base("Direct Data Output", defaultNickname, "Define a data output to be accessed from ElviDex's viewer API.\nSupports the following data types:\nscalar, string, guid, point and vector, color, box, interval, line, ray, plane, transform, nurbs curve and surface.\nThe viewer API will output the data as a JavaScript object which preserves the tree structure.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs")
		{}

		public override GH_Exposure Exposure
		{
			get
			{
				return GH_Exposure.secondary;
			}
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
			pManager.AddGenericParameter("Data", "D", "Data values to make available in ElviDex's viewer API", GH_ParamAccess.tree);
		}

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
		}

        protected override void SolveInstance(IGH_DataAccess DA)
        {
			if(NickName == defaultNickname)
			{
				Message = "Change my name!";
				AddRuntimeMessage(GH_RuntimeMessageLevel.Debug, "Please change the nickname of this component according to your liking, it will define a data output in ElviDex's viewer API.");
				return;
			}
			else
			{
				// Clears the prompt left by an earlier solve once the nickname differs from the
				// default.
				Message = "";
			}
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.direct_data_output;
			}
		}


		public override Guid ComponentGuid
        {
            // The identity comes from a shared constant in GhOutputStaticComponentIds rather than
            // from a literal declared here.
            get { return GhOutputStaticComponentIds.ELVIDEX_VALUE_COMPONENT_ID; }
        }
    }
}
