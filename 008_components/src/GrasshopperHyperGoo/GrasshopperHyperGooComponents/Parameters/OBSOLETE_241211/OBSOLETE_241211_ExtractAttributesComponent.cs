/*
 * Reads the attributes carried by an object implementing IHyperGoo and outputs the result of
 * duplicating them. Objects that do not implement IHyperGoo get a warning naming their type, and
 * the output is left unset.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Drawing;
using ElviDex.Public.Grasshopper.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    [Obsolete("Please use the latest version of the \"Extract Attributes\" component.")]
    public class OBSOLETE_241211_ExtractAttributesComponent 
        : GH_Component
    {
        public OBSOLETE_241211_ExtractAttributesComponent() : base("Extract Attributes", "ExtractAttr", 
            "Extract the attributes stored in a geometry or primitive object.",
            "ElviDex", "Attributes")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O","Object with atttributes.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Attributes", "A", "Extracted attributes", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo geo = null;
            DA.GetData(0, ref geo);

            var hyperGooObj = geo as IHyperGoo;

            if (hyperGooObj != null)
            {
                // The output is whatever Duplicate returns for the attached attributes, not the
                // attached attributes reference itself.
                object output = hyperGooObj.Attributes.Duplicate();
                DA.SetData(0, output);
            }
            else
            {
                // The output is not set on this path, so it carries no data for this iteration.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, geo.TypeName + " does not have any attributes.");
            }
        }

        protected override Bitmap Icon => GrasshopperHyperGooComponents.Properties.Resources.Extract_Attributes_24;

        public override Guid ComponentGuid => new Guid("D6971DFF-2B85-4C97-8CD7-4C7884DBCCA6");
    }
}
