/*
 * Attaches a list of transformation matrices to a geometry input as a reserved attribute, keeping
 * any attributes the input already carries. SolveInstance starts from a duplicate of the input's
 * attributes when the input implements IHyperGoo, and from a fresh attributes object otherwise. It
 * filters and deduplicates the transforms into an SdTransformListGoo and stores it under
 * ReservedAttributeKeys.Transform, replacing any earlier entry. It then rebuilds the geometry with
 * HyperGooUtils.TryCreateHyperGoo. Unsupported input types end with an error and no output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using ElviDex.Public.Grasshopper.Attributes;
using GrasshopperHyperGooInfo.Goos;
using ElviDex.Public.Vetting;
using static GrasshopperHyperGooComponents.GrasshopperHyperGooComponentsContainer;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class AttachTransformationAttributeComponent
    : GH_Component
    {
        public AttachTransformationAttributeComponent() : base("Attach Transformations", "AttachTransform", "Attach transformation matrices to a geometry sent to ElviDex Output and Display components.", "ElviDex", "Attributes") { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Geometry", "G", "Geometry to transform. Provide a URL (string) in case you want to transform external geometry.", GH_ParamAccess.item);
            pManager.AddTransformParameter("Transform", "T", "Transformations to attach to the input geometry.", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Geometry", "G", "Object with attached transformations.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo geometryGoo = null;
            List<GH_Transform> transforms = new List<GH_Transform>();
            // Both inputs are required: if either fails to collect, the solve returns without
            // output and adds no message of its own.
            if (!DA.GetData(0, ref geometryGoo)) return;
            if (!DA.GetDataList(1, transforms)) return;

            // The attributes are duplicated before the transform entry is edited below, so the
            // edit is made on the duplicate and not on the object reached through foundHyperGoo.
            ISdGhObjectAttributes obAttr = geometryGoo is IHyperGoo foundHyperGoo
                ? ((SdObjectAttributesGoo)foundHyperGoo.Attributes.Duplicate()).Value
                : HyperGooUtils.CreateSdGhObjectAttributes();

            // Null, invalid and all-zero matrices are dropped, and equal matrices are then merged
            // under RhTransformUtilities.TransformEqualityComparer. For example, inputs T1, zero,
            // T1, T2 give T1 and T2 when the comparer judges the two T1 entries equal.
            var validTransforms = transforms
                .Where(ght => ght is not null && ght.IsValid && ght.Value.IsZero == false)
                .Select(ght => ght.Value)
                .Distinct(RhTransformUtilities.TransformEqualityComparer);
            var transformAttrGoo = new SdTransformListGoo(validTransforms);

            // Replace existing transform attribute, if it exists
            var transformAttrKey = ReservedAttributeKeys.Transform;
            // Remove-then-Add leaves exactly one transform entry, whatever the input held before;
            // an empty filtered list still replaces an earlier entry.
            if (obAttr.UserDictionary.ContainsKey(transformAttrKey))
                obAttr.UserDictionary.Remove(transformAttrKey);
            obAttr.UserDictionary.Add(transformAttrKey, transformAttrGoo);

            IHyperGoo hyperGoo;
            if (HyperGooUtils.TryCreateHyperGoo(geometryGoo, obAttr, out hyperGoo))
            {
                DA.SetData(0, hyperGoo);
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Could not create IHyperGoo, {geometryGoo.TypeName} is not supported.");
            }
        }

        protected override Bitmap Icon => GrasshopperHyperGooComponents.Properties.Resources.Attach_Transformation_24;

        public override Guid ComponentGuid => new Guid("A26CC4FA-5867-4F0D-85BE-22BAF302CB94");
    }
}
