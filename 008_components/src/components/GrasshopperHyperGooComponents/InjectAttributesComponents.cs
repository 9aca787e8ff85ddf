/*
 * Grasshopper component that attaches an attributes object to an input, merging it with any
 * attributes the input already carries. SolveInstance needs both a non-null object and an
 * attributes goo whose value is not null. For an IHyperGoo input it shallow-clones the existing
 * set and writes each incoming user entry over the clone; for any other input it shallow-clones
 * the incoming set. TryCreateHyperGoo then builds the output from the original input and the new
 * set, and an error is reported if that fails.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GrasshopperHyperGooComponents;
using ElviDex.Common.Attributes;
using ElviDex.Public.Grasshopper.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class InjectAttributesComponent : GH_Component
    {
        public InjectAttributesComponent()
            : base(
                "Inject Attributes",
                "InjectAttr",
                "Inject ElviDex attributes into a geometry or primitive object.",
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
            pManager.AddGenericParameter("Object", "O", "Object to assign ElviDex attributes to.", GH_ParamAccess.item);
            pManager.AddParameter(new AttributeParamComponent(), "Attributes", "A", "Attributes to be assigned to the geometry. In case the object already has attributes, these attributes will be added. Values of existing keys will be replaced.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "Object with ElviDex attributes", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get input data
            IGH_Goo obj = null;
            DA.GetData(0, ref obj);
            if (obj == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Can not assign attributes to a null object.");
                return;
            }
            SdObjectAttributesGoo attrObj = null;
            DA.GetData(1, ref attrObj);
            // An attributes goo that wraps no value is rejected like a missing one, because its
            // UserDictionary or ShallowClone is read below.
            if (attrObj == null || attrObj.Value == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Please provide a valid ElviDex attributes object.");
                return;
            }

            // Inject attributes
            ISdGhObjectAttributes newAttr = null;
            IHyperGoo hgObj = obj as IHyperGoo;
            if (hgObj != null)
            // Add new attributes to existing ones
            {
                // The merge starts from a clone of the input's own set. Example: existing {a:1,
                // b:2} injected with {b:5, c:3} gives {a:1, b:5, c:3}, with one warning for b.
                newAttr = hgObj.Attributes.Value.ShallowClone();
                foreach (KeyValuePair<string, IGH_Goo> kv in attrObj.Value.UserDictionary)
                // Inject user attributes
                {
                    // Through the indexer assignment below, new keys are added and existing ones
                    // overwritten, so repeated keys never throw here as Dictionary.Add would.
                    if (newAttr.ContainsKey(kv.Key))
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Replacing attribute value for key " + kv.Key + ".");
                    }
                    newAttr.UserDictionary[kv.Key] = kv.Value;
                }
            }
            else
            // Assign new attributes
            {
                // An input without hyper-goo attributes receives a clone of the incoming set as it
                // is.
                newAttr = attrObj.Value.ShallowClone();
            }

            IHyperGoo hgObjResult;
            // The original goo is passed, not hgObj, together with the merged or cloned set.
            if (GrasshopperHyperGooComponentsContainer.HyperGooUtils.TryCreateHyperGoo(obj, newAttr, out hgObjResult))
            {
                DA.SetData(0, hgObjResult);
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to assign ElviDex attributes to object.");
            }

        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return GrasshopperHyperGooComponents.Properties.Resources.Inject_Attributes_24; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("5E345247-6850-403E-8B22-07C6F05ACB2A"); }
        }
    }
}
