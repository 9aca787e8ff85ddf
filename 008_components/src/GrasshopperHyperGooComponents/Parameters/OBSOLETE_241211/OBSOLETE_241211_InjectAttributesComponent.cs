/*
 * Combines an object with an attributes object into a new IHyperGoo through
 * HyperGooUtils.TryCreateHyperGoo, and records warnings for a vetting report. Each solve clears
 * the shared WarningMessages list and warns when the incoming object already carries a non-empty
 * attribute dictionary. It then duplicates the attributes input and either builds the output or
 * raises an error for unsupported types. Vet turns whatever WarningMessages holds into a report,
 * so the report reflects only the most recent SolveInstance call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Attributes;
using ElviDex.Public.Vetting;
using GrasshopperHyperGooComponents;
using static GrasshopperHyperGooComponents.GrasshopperHyperGooComponentsContainer;

namespace ElviDex.Public.Grasshopper.Parameters
{
    [Obsolete("Please use the latest version of the \"Inject Attributes\" component.")]
    public class OBSOLETE_241211_InjectAttributesComponent
        : GH_Component
        , ISdVettableComponent
    {
        /// <summary>
        /// Both factories are resolved once from the shared container in the constructor. The
        /// message factory builds the coded warning, and the report factory builds the result of
        /// Vet.
        /// </summary>
        private ISdRuntimeMessageTypedFactory ErrorMessageFactory { get; set; }
        private ISdVettingReportTypedFactory ReportFactory { get; set; }

        /// <summary>
        /// Filled during each solve and read by Vet. It is created in the constructor, so Clear and
        /// Add never meet a null list.
        /// </summary>
        private List<ISdRuntimeMessage> WarningMessages { get; set; }
        #region Constructor and Custom Properties

        public OBSOLETE_241211_InjectAttributesComponent() : base("Inject Attributes", "InjectAttr",
            "Inject attributes into a geometry or primitive object.",
            "ElviDex", "Attributes")
        {
            WarningMessages = new List<ISdRuntimeMessage>();
            ErrorMessageFactory = GrasshopperHyperGooComponentsContainer.Container.Resolve<ISdRuntimeMessageTypedFactory>();
            ReportFactory = GrasshopperHyperGooComponentsContainer.Container.Resolve<ISdVettingReportTypedFactory>();
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        #endregion

        #region Custom UI

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "Object to assign attributes to", GH_ParamAccess.item);
            pManager.AddGenericParameter("Attributes", "A", "Attributes to be assigned to the geometry",
                GH_ParamAccess.item);
            // With the attributes input optional, attrGoo can stay null and is passed to
            // TryCreateHyperGoo as null.
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "Object with added atttributes.", GH_ParamAccess.item);
        }

        #endregion

        #region Solver Methods

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Clearing first keeps warnings from an earlier solve out of the report that Vet
            // builds.
            WarningMessages.Clear();

            IGH_Goo objGoo = null;
            // Typed as SdObjectAttributesGoo so that GetData converts the second input; a missing
            // or unconvertible item leaves it null.
            SdObjectAttributesGoo attrGoo = null;

            DA.GetData(0, ref objGoo);
            DA.GetData(1, ref attrGoo);

            // Objects that do not implement IHyperGoo give null here. The null-conditional chain
            // below then compares a null count with 0, which is false, so no warning is raised for
            // them.
            var hyperGooObj = objGoo as IHyperGoo;

            // show warning if incoming object has ShDObjectAttr
            if (hyperGooObj?.Attributes?.Value?.UserDictionary?.Count > 0)
            {
                var msg = ErrorMessageFactory.CreateSdRuntimeMessage(
                    SdRuntimeMessageCodes.COMPONENT_INVALID_OBJECT_COMPONENT_WARNING,
                    NickName);

                // The same message is stored for Vet and shown on the component, so the vetting
                // report and the canvas warning match.
                WarningMessages.Add(msg);
                ThrowWarning(msg.Message);
            }
            
            // create a copy from attribute just to make sure to prevent any unexpected behavior
            if (attrGoo is not null)
                attrGoo = (SdObjectAttributesGoo)attrGoo.Duplicate();

            IHyperGoo outGoo = null;
            if (HyperGooUtils.TryCreateHyperGoo(objGoo, attrGoo, out outGoo))
            {
                DA.SetData(0, outGoo);
            }
            else
            {
                // objGoo is null when nothing usable arrived, so the message falls back to the
                // word Type.
                var typename = objGoo == null ? "Type" : $"{objGoo.TypeName}";
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    $"{typename} is not supported.");
            }
        }

        /// <summary>
        /// Only adds a warning-level runtime message; no exception is thrown despite the name.
        /// </summary>
        private void ThrowWarning(string msg)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                msg);
        }

        #endregion

        #region Vetting

        /// <summary>
        /// Builds the report from the warnings gathered during the latest SolveInstance; before any
        /// solve, the list is empty.
        /// </summary>
        public ISdVettingReport Vet()
        {
            return ReportFactory.CreateVettingReport(WarningMessages);
        }

        #endregion

        #region UI Settings

        protected override Bitmap Icon => GrasshopperHyperGooComponents.Properties.Resources.Inject_Attributes_24;

        public override Guid ComponentGuid => new Guid("09E35786-D78B-440B-A6AB-09C3112DB366");

        #endregion
    }
}
