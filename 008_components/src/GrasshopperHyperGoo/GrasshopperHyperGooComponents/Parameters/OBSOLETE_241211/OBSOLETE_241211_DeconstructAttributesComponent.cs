/*
 * Splits an attributes object into two parallel output lists: the keys wrapped as GH_String, and
 * the matching values. Both lists follow the order in which the UserDictionary enumerates its
 * entries. Any input that is not an SdObjectAttributesGoo produces a warning and two empty lists.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    [Obsolete("Please use the latest version of the \"Deconstruct Attributes\" component.")]
    public class OBSOLETE_241211_DeconstructAttributesComponent 
        : GH_Component
    {
        public OBSOLETE_241211_DeconstructAttributesComponent() : base( "Deconstruct Attributes", "DeconstructAttr",
            "Deconstruct an attribute object into a list of key - value pairs.",
            "ElviDex", "Attributes")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Attributes", "A", "ElviDex Attributes Object", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Keys", "K", "Attribute Keys", GH_ParamAccess.list);
            pManager.AddGenericParameter("Values", "V", "Attribute Values", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo attr = null;
            DA.GetData(0, ref attr);

            SdObjectAttributesGoo objAttr = attr as SdObjectAttributesGoo;
            // Both lists are filled in the same loop, so index i of the keys output always belongs
            // to index i of the values output.
            List<GH_String> keys = new List<GH_String>();
            // Values are held as plain objects, and the stored goo instances are handed to
            // SetDataList without conversion here.
            List<object> values = new List<object>();

            if (objAttr != null)
            {
                foreach (var keyvalue in objAttr.Value.UserDictionary)
                {
                    keys.Add(new GH_String(keyvalue.Key));
                    values.Add(keyvalue.Value);
                }
            }
            else
            {
                // This path raises a warning rather than an error, and the empty lists are still
                // written below, so downstream receives empty lists instead of nothing.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input must be Attribute");
            }

            DA.SetDataList(0, keys);
            DA.SetDataList(1, values);
        }

        protected override Bitmap Icon => GrasshopperHyperGooComponents.Properties.Resources.Deconstruct_Attributes_24;

        public override Guid ComponentGuid => new Guid("6A3ABA50-488A-4B20-8338-CBE779976DEB");
    }
}
