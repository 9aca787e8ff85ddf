/*
 * Produces a new attributes object holding every entry of an input attributes object plus one
 * added key-value pair. SolveInstance stops with an error when no attributes object arrives.
 * Otherwise it copies the input's UserDictionary into a fresh dictionary and flags an error when
 * the new key is already present. It then appends the new pair and builds the output through
 * HyperGooUtils.CreateSdGhObjectAttributes. The input's own dictionary is only read, never edited.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Attributes;
using static GrasshopperHyperGooComponents.GrasshopperHyperGooComponentsContainer;

using System.Collections.Generic;

namespace ElviDex.Public.Grasshopper.Parameters
{
    [Obsolete("Please use the latest version of the \"Add Key-Value Pair\" component.")]
    public class OBSOLETE_241211_AddKeyValuePairComponent 
        : GH_Component
    {
        public OBSOLETE_241211_AddKeyValuePairComponent() : base( "Add Key-Value Pair", "AddKVPair",
            "Add a key-value pair to an existing attributes object.",
            "ElviDex", "Attributes")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Attributes", "A", "Existing ElviDex Attributes object.", GH_ParamAccess.item);
            pManager.AddTextParameter("Key", "K", "Key of the new attribute.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Value", "V", "Value of the new attribute.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Attributes", "A", "ElviDex Attributes object including the new attribute.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Declaring the target as SdObjectAttributesGoo lets GetData convert the incoming item
            // to that type. When nothing arrives or the conversion fails, attr stays null and the
            // check below ends the solve.
            SdObjectAttributesGoo attr = null;
            string key = null;
            IGH_Goo value = null;

            DA.GetData(0, ref attr);
            DA.GetData(1, ref key);
            DA.GetData(2, ref value);

            if(attr == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid Attribute Input.");
                return;
            }

            Dictionary<string, IGH_Goo> keyValuePairs = new Dictionary<string, IGH_Goo>();
            // When either the key or the value is missing, the existing entries are not copied, so
            // the output is built from an empty dictionary and a warning is shown.
            if (key != null && value != null)
            {
                foreach(var keyvalue in attr.Value.UserDictionary)
                {
                    keyValuePairs.Add(keyvalue.Key, keyvalue.Value);

                    // A match means the new key collides with an existing one; the error is raised
                    // during the copy, before the new pair is added at the end.
                    if(keyvalue.Key == key)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Duplicated key found in the attribute.");
                    }
                }

                keyValuePairs.Add(key, value);
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Missing key/value inputs.");
            }
            // The new attributes object is built from the copied dictionary, so attr.Value itself
            // is not changed by this component.
            SdObjectAttributesGoo output = new SdObjectAttributesGoo(HyperGooUtils.CreateSdGhObjectAttributes(keyValuePairs));

            DA.SetData(0, output);
        }

        protected override Bitmap Icon => GrasshopperHyperGooComponents.Properties.Resources.Add_KVPair_24;

        public override Guid ComponentGuid => new Guid("8d48fabd-dc53-444a-8b0e-0aa05c85082a");
    }
}
