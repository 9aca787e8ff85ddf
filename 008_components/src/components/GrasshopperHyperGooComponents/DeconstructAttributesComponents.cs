/*
 * Grasshopper component that splits an input's attributes into parallel key and value lists. The
 * input may be an IHyperGoo carrying attributes or a bare SdObjectAttributesGoo; anything else, or
 * an input without an attribute set, stops with an error. Keys are wrapped as GH_String and values
 * pass on as the stored goo, in the dictionary's enumeration order. The two lists therefore line
 * up index by index and can feed the construct component again.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class DeconstructAttributesComponent : GH_Component
    {
        public DeconstructAttributesComponent()
            : base(
                "Deconstruct Attributes",
                "DeconstructAttr",
                "Deconstruct ElviDex attributes into a list of key - value pairs.",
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
            pManager.AddGenericParameter("Object", "O", "An object with ElviDex attributes, or a ElviDex attributes object", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Keys", "K", "Attribute Keys", GH_ParamAccess.list);
            pManager.AddGenericParameter("Values", "V", "Attribute Values", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get input data
            IGH_Goo obj = null;
            DA.GetData(0, ref obj);
            if (obj == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Can not get attributes from a null object.");
                return;
            }
            IHyperGoo hgObj = obj as IHyperGoo;
            SdObjectAttributesGoo attrObj = obj is SdObjectAttributesGoo ? (obj as SdObjectAttributesGoo) : null;
            // Attributes are resolved as in the other attribute components: from the hyper-goo
            // first, then from a bare attributes object, and otherwise null.
            ISdGhObjectAttributes async = (hgObj != null) ? hgObj.Attributes.Value : ((attrObj != null) ? attrObj.Value : null);
            if (async == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Provide an object with ElviDex attributes, or a ElviDex attributes object.");
                return;
            }

            List<GH_String> keys = new List<GH_String>();
            List<object> values = new List<object>();

            foreach (KeyValuePair<string, IGH_Goo> kv in async.UserDictionary)
            {
                // Do not output the GH data of user attributes, as users can expect this to work as a roundtrip,
                // i.e reconstructable via the construct component
                keys.Add(new GH_String(kv.Key));
                // Each key and its value are appended in the same loop pass, so index i of the
                // values list belongs to index i of the keys list.
                values.Add(kv.Value);
            }

            // An empty dictionary yields two empty lists and no warning.
            DA.SetDataList(0, keys);
            DA.SetDataList(1, values);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return GrasshopperHyperGooComponents.Properties.Resources.Deconstruct_Attributes_24; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("9B89BE23-271C-4B79-A31B-5AE075C3133E"); }
        }
    }
}
