/*
 * Grasshopper component that builds a new attributes object from parallel key and value lists.
 * SolveInstance pairs each key with the value at the same index, reuses the last value once the
 * value list runs out, and skips null values. The resulting dictionary goes to
 * HyperGooUtils.CreateSdObjectAttributesGoo, and the result leaves through AttributeParamComponent
 * so that inject components receive the typed attributes goo.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GrasshopperHyperGooComponents;
using ElviDex.Public.Grasshopper.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class ConstructAttributesComponent : GH_Component
    {
        public ConstructAttributesComponent()
            : base(
                "Construct Attributes",
                "ConstructAttr",
                "Construct ElviDex attributes that can be attached to a geometry or primitive object. This component can also "
                    + "be used to assign display materials to objects. The value of the material attribute can consist of either "
                    + "a Grasshopper color, a Grasshopper material or a ElviDex material. Please note that all materials need to be " 
                    + "assigned using the key name 'material' (lower case).",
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
            pManager.AddTextParameter("Keys", "K", "Attribute Keys. Use the name 'material' (lower case) to assign material attributes.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Values", "V", "Attribute Values", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AttributeParamComponent(), "Attributes", "A", "ElviDex attributes object", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get input data
            List<string> keys = new List<string>();
            List<IGH_Goo> values = new List<IGH_Goo>();
            DA.GetDataList(0, keys);
            DA.GetDataList(1, values);
            if (keys == null || values == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Please provide valid keys and values.");
                return;
            }

            // create dictionary of user attributes
            Dictionary<string, IGH_Goo> newDict = new Dictionary<string, IGH_Goo>();

            int valuesLength = values.Count;
            // With no values at all, no key is paired and an empty attributes object is still
            // output.
            if (valuesLength > 0)
            {
                for (int i = 0; i < keys.Count; i++)
                {
                    // A shorter value list repeats its last item: keys [a, b, c] with values [1,
                    // 2] give a:1, b:2, c:2. Values beyond the key count are ignored.
                    var value = (i < valuesLength) ? values[i] : values[valuesLength - 1];
                    if (value != null)
                    {
                        // Dictionary.Add throws on a repeated key, so duplicate keys in the input
                        // end the solve with an error instead of overwriting.
                        newDict.Add(keys[i], value);
                    }
                }
            }

            // create new SdObjectAttributesGoo
            SdObjectAttributesGoo attrGoo = GrasshopperHyperGooComponentsContainer.HyperGooUtils.CreateSdObjectAttributesGoo(
                newDict
                );
            // return attributes
            DA.SetData(0, attrGoo);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return GrasshopperHyperGooComponents.Properties.Resources.Construct_Attributes_24; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("0702DA11-96B3-4601-90ED-A01BBD934571"); }
        }
    }
}
