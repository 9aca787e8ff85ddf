/*
 * Builds an attributes object from two parallel lists, pairing each key with the value at the same
 * index. Both inputs are optional, so with no keys the output is built from an empty dictionary.
 * The paired dictionary goes to HyperGooUtils.CreateSdGhObjectAttributes, and the result is
 * wrapped in SdObjectAttributesGoo as the single output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Attributes;

using static GrasshopperHyperGooComponents.GrasshopperHyperGooComponentsContainer;

namespace ElviDex.Public.Grasshopper.Parameters
{
    [Obsolete("Please use the latest version of the \"Construct Attributes\" component.")]
    public class OBSOLETE_241211_ConstructAttributesComponent 
        : GH_Component
    {
        public OBSOLETE_241211_ConstructAttributesComponent() : base("Construct Attributes", "ConstructAttr",
            "Construct attributes that can be attached to a geometry or primitive object. "
            + "This component can also be used to assign display materials to objects. "
            + "The value of the material attribute can consist of either a Grasshopper color, a Grasshopper material or a ElviDex material. "
            + "Please note that all materials need to be assigned using the key name 'material' (lower case).",
            "ElviDex", "Attributes")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Nothing in this component treats the 'material' key specially; it is stored like any
            // other key.
            pManager.AddTextParameter("Keys", "K", "Attribute Keys. Use the name 'material' (lower case) to assign material attributes.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Values", "V", "Attribute Values", GH_ParamAccess.list);
            // Marking both lists optional lets the component solve with nothing connected;
            // GetDataList then leaves the lists empty, and the loop below does not run.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Attributes", "A", "ElviDex Attributes Object", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<string> keys = new List<string>();
            List<IGH_Goo> values = new List<IGH_Goo>();
            DA.GetDataList(0, keys);
            DA.GetDataList(1, values);

            Dictionary<string, IGH_Goo> keyValuePairs = new Dictionary<string, IGH_Goo>();

            // The key count drives the loop. Keys without a value at the same index get null, and
            // surplus values are dropped. For example, keys [a, b, c] with values [1, 2] yield
            // a=1, b=2, c=null, while keys [a] with values [1, 2] yield only a=1.
            for (int i = 0; i < keys.Count; i++)
            {
                if (i < values.Count)
                {
                    keyValuePairs.Add(keys[i], values[i]);
                }
                else
                {
                    keyValuePairs.Add(keys[i], null);
                }
            }
           
            SdObjectAttributesGoo output = new SdObjectAttributesGoo(HyperGooUtils.CreateSdGhObjectAttributes(keyValuePairs));
            DA.SetData(0, output);
        }

        protected override Bitmap Icon => GrasshopperHyperGooComponents.Properties.Resources.Construct_Attributes_24;

        public override Guid ComponentGuid => new Guid("241D9A7A-BC6A-49C0-952C-78CC7E99E0A4");
    }
}
