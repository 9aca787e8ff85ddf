/*
 * Grasshopper component that takes the attribute set out of an input and outputs it as an
 * attributes object. It resolves the set as the other attribute components do, from an IHyperGoo
 * wrapper or a bare SdObjectAttributesGoo, and raises an error when neither yields one. The set it
 * finds is wrapped in a new SdObjectAttributesGoo on the typed attributes output.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class ExtractAttributesComponent : GH_Component
    {
        public ExtractAttributesComponent()
            : base(
                "Extract Attributes",
                "ExtractAttr",
                "Extract the ElviDex attributes stored in a geometry or primitive object.",
                "ElviDex",
                "Attributes"
                )
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.tertiary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Add the inputs to the component            
            pManager.AddGenericParameter("Object", "O", "Object with ElviDex attributes", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AttributeParamComponent(), "Attributes", "A", "Extracted ElviDex attributes", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get input data
            IGH_Goo obj = null;
            DA.GetData(0, ref obj);
            if (obj == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Can not extract attributes from a null object.");
                return;
            }
            IHyperGoo hgObj = obj as IHyperGoo;
            SdObjectAttributesGoo attrObj = obj is SdObjectAttributesGoo ? (obj as SdObjectAttributesGoo) : null;
            // For a bare attributes-object input this resolves to that object's own value, so the
            // output is a new goo holding the same set.
            ISdGhObjectAttributes async = (hgObj != null) ? hgObj.Attributes.Value : ((attrObj != null) ? attrObj.Value : null);
            if (async == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Provide an object with ElviDex attributes, or a ElviDex attributes object.");
                return;
            }

            // Return attributes
            var attrGoo = new SdObjectAttributesGoo(async);
            DA.SetData(0, attrGoo);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return GrasshopperHyperGooComponents.Properties.Resources.Extract_Attributes_24; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("3B7767A9-75B4-4C53-B43E-FB706670FD29"); }
        }
    }
}
