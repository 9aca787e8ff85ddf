/*
 * Grasshopper component that returns a copy of its input with one attribute key set, replaced or
 * removed. SolveInstance takes the input's attribute set from its IHyperGoo wrapper or straight
 * from an SdObjectAttributesGoo, then rebuilds the user dictionary without the given key. A
 * non-null value is then added under that key, while a null value leaves the key out, which
 * removes it. The rebuilt dictionary becomes a new attributes goo when the input was an attributes
 * object, and otherwise a new hyper-goo built around the input by HyperGooUtils.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GrasshopperHyperGooComponents;
using ElviDex.Public.Grasshopper.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class AddOrModifyKeyValuePairComponent : GH_Component
    {
        public AddOrModifyKeyValuePairComponent()
            : base(
                "Add/Modify/Remove Key-Value Pair",
                "AddKVPair",
                "Add, modify, or remove a key-value pair of ElviDex attributes.",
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
            pManager.AddGenericParameter("Object", "O", "An object which may or may not have ElviDex attributes, or a ElviDex attributes object.", GH_ParamAccess.item);
            pManager.AddTextParameter("Key", "K", "Key of the new attribute. Existing attributes with the same key will be overwritten.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Value", "V", "Value of the new attribute. Provide null to remove the attribute with the given key.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "Object with attributes, or a ElviDex attributes object.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get input data
            IGH_Goo obj = null;
            DA.GetData(0, ref obj);
            if (obj == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Can not add attributes to a null object.");
                return;
            }
            IHyperGoo hgObj = obj as IHyperGoo;
            SdObjectAttributesGoo attrObj = obj is SdObjectAttributesGoo ? (obj as SdObjectAttributesGoo) : null;
            // Hyper-goo attributes are used when the input is one, otherwise the attributes
            // object's value; for any other goo this stays null and the rebuilt dictionary starts
            // empty.
            ISdGhObjectAttributes async = (hgObj != null) ? hgObj.Attributes.Value : ((attrObj != null) ? attrObj.Value : null);

            string newKey = null;
            IGH_Goo newValue = null;

            DA.GetData(1, ref newKey);
            // The key is checked before the value is read; a null or empty key ends the solve with
            // a warning and no output.
            if (newKey == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Can not use null as an attribute key");
                return;
            }
            else if (newKey == "")
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Can not use an empty string as an attribute key");
                return;
            }

            DA.GetData(2, ref newValue);

            // A fresh dictionary receives copies of the entries, so the code never writes into the
            // input's UserDictionary.
            Dictionary<string, IGH_Goo> newDictionary = new Dictionary<string, IGH_Goo>();
            if (async != null)
            {
                foreach (KeyValuePair<string, IGH_Goo> kv in async.UserDictionary)
                {
                    // The matching entry is skipped rather than copied, which frees the key for
                    // the new value below; the warning tells whether it will be replaced or
                    // dropped.
                    if (kv.Key == newKey)
                    {
                        string msg = newValue != null ? "Replacing" : "Deleting";
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, msg + " attribute value for key " + newKey + ".");
                    }
                    else
                    {
                        newDictionary.Add(kv.Key, kv.Value);
                    }
                }
            }

            // A null value adds nothing, so the key ends up removed. Example: existing {a:1, b:2}
            // with key b and value null gives {a:1}, while value 3 gives {a:1, b:3}.
            if (newValue != null)
            {
                newDictionary.Add(newKey, newValue);
            }

            // Plain geometry and hyper-goo inputs both go through TryCreateHyperGoo, which
            // receives the hyper-goo when there is one and the raw goo otherwise; an
            // attributes-object input yields another attributes object.
            if (attrObj == null)
            {
                IHyperGoo newHyperGoo;
                if (GrasshopperHyperGooComponentsContainer.HyperGooUtils.TryCreateHyperGoo(hgObj ?? obj, newDictionary, out newHyperGoo))
                {
                    DA.SetData(0, newHyperGoo);
                }
                else
                {
                    // On failure no output is set, so downstream receives nothing for this item.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to create copy of object with attributes.");
                }
            }
            else
            {
                DA.SetData(0, GrasshopperHyperGooComponentsContainer.HyperGooUtils.CreateSdObjectAttributesGoo(newDictionary));
            }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return GrasshopperHyperGooComponents.Properties.Resources.Add_KVPair_24; }
        }

        public override Guid ComponentGuid
        {
            // This fixed GUID is how Grasshopper finds the component in saved definitions, so
            // changing it breaks files that already use it.
            get { return new Guid("4CE7D58A-5C33-4C4C-A084-44186A1911CC"); }
        }
    }
}
