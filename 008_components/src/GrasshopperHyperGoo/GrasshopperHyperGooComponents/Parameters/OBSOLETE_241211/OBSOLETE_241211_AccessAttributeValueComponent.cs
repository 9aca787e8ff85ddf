/*
 * Looks up a single key in an attributes object and outputs the value stored under it.
 * SolveInstance reads the generic item and the key text, then casts the item to
 * SdObjectAttributesGoo. Only when the cast succeeds does it call TryGetValue on the object's
 * Value. Any other input raises an error message and still writes the still-null outGoo to the
 * output.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    [Obsolete("Please use the latest version of the \"Access Key\" component.")]
    public class OBSOLETE_241211_AccessAttributeValueComponent 
        : GH_Component
    {
        public OBSOLETE_241211_AccessAttributeValueComponent() : base( "Access Key", "AccessKey",
            "Get the value associated with a key inside a ElviDex Attributes objects. Returns Null if the key is not found.",
            "ElviDex", "Attributes")
        {
        }

        /// <summary>
        /// Hidden exposure keeps the component out of the toolbar, while saved definitions can
        /// still find it through its ComponentGuid.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Attributes", "A", "ElviDex Attributes Object", GH_ParamAccess.item);
            pManager.AddTextParameter("Key", "K", "Key to look for in the Attributes.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Values", "V", "Value associated with the specified Key.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo attr = null;
            string key = null;

            DA.GetData(0, ref attr);
            DA.GetData(1, ref key);
     
            // A failed cast, including an empty input, gives null here and sends the solve to the
            // error branch.
            SdObjectAttributesGoo objAttr = attr as SdObjectAttributesGoo;
            IGH_Goo outGoo = null;

            if (objAttr != null)
            {
                // The lookup result, if any, lands in outGoo, which otherwise stays null when
                // SetData runs below.
                objAttr.Value.TryGetValue(key, out outGoo);
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input must be Attribute");
            }
            
            DA.SetData(0, outGoo);
        }

        protected override Bitmap Icon => GrasshopperHyperGooComponents.Properties.Resources.access_key;

        /// <summary>
        /// Saved definitions find the component by this GUID, so changing it would break existing
        /// files that use it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("e46265cd-c27a-41f8-88d9-fa2936f1c157");
    }
}
