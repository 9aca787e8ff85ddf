/*
 * Two hidden, obsolete Grasshopper components for attaching properties to exported objects. The
 * first adds five optional generic inputs for name, layer, object color, plot color and plot
 * weight after the inputs its base registers. The second turns its input into a Rhino common
 * object. When the optional properties input wraps an ArchivableDictionary, it merges that
 * dictionary's entries into the object's user dictionary and outputs the object. If the properties
 * are missing or are not a dictionary, the object passes through unchanged with a remark; an
 * unsupported object gives a null output and an error.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Collections;
using System;

namespace DalraDor
{
    [Obsolete("Use the updated Export Properties component.")]
    public class ElviDexPropertiesComponentExportObsolete : ElviDexPropertiesComponentBaseObsolete
    {
        public ElviDexPropertiesComponentExportObsolete() : base ("ElviDexPropertiesExport", "SDPropertiesExport", "Use this component to define properties of objects to export (name, layer, object color, plot color, plot weight).")
        {
        }

        #region remove component

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        #endregion

        #region inputoutputhandling


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The base inputs are registered first, so these five follow them, and their positions
            // depend on how many inputs the base adds.
            base.RegisterInputParams(pManager);

            // Each add call returns the new input's index, so Optional is set on the right input
            // whatever the base registered.
            int pidx = 0;

            pidx = pManager.AddGenericParameter("SDName", "SDName", "Name of exported object", GH_ParamAccess.item);
            pManager[pidx].Optional = true;

            pidx = pManager.AddGenericParameter("SDLayer", "SDLayer", "Layer of exported object", GH_ParamAccess.item);
            pManager[pidx].Optional = true;

            pidx = pManager.AddGenericParameter("SDColor", "SDColor", "Color of exported object", GH_ParamAccess.item);
            pManager[pidx].Optional = true;

            pidx = pManager.AddGenericParameter("SDPlotColor", "SDPlotColor", "Plot color of exported object", GH_ParamAccess.item);
            pManager[pidx].Optional = true;

            pidx = pManager.AddGenericParameter("SDPlotWeight", "SDPlotWeight", "Plot weight of exported object", GH_ParamAccess.item);
            pManager[pidx].Optional = true;
        }

        #endregion

        #region GH ids

        /// <summary>
        /// Saved definitions find the component by this GUID, so it must stay the same.
        /// </summary>
        public override System.Guid ComponentGuid => new System.Guid("{687536FF-A0D6-495D-81E0-76316D6E2FA3}");

        protected override System.Drawing.Bitmap Icon => Properties.Resources.sd_export_properties_24x24;

        #endregion


	}


    [Obsolete("Use the updated Attach Attributes component.")]
    public class ElviDexSetPropertiesComponentObsolete : GH_Component
    {
        public ElviDexSetPropertiesComponentObsolete() : base("ElviDexSetProperties", "SDSetProperties", "Sets properties of an object, e.g. for defining layer and color of objects to export.", GhTabNames.GH_TAB_ELVIDEX, GhPanelNames.GH_PANEL_ELVIDEX_OUTPUTS)
        {
        }

        #region remove component

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        #endregion

        #region inputoutputhandling

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "Object to set properties for", GH_ParamAccess.item);
            pManager.AddGenericParameter("Properties", "P", "Properties to set", GH_ParamAccess.item);
            // Only Properties is optional, so a missing Object input stops the solve before
            // SolveInstance runs.
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Object", "O", "Object with properties", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            object o = null;

            DA.GetData(0, ref o);

            Rhino.Runtime.CommonObject ro = null;

            // When the input cannot be turned into a common object, the output is set to null so
            // no stale value is left, and solving stops.
            if (!SdForGhIocContainer.GhCasting.GetRhRuntimeCommonObjFromGhObject(o, ref ro))
            {
                DA.SetData(0, null);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input object is not supported");
                return;
            }

            object p = null;

            DA.GetData(1, ref p);

            // The properties are expected to arrive wrapped in a GH_ObjectWrapper; any other type,
            // or no value, is treated as not provided.
            GH_ObjectWrapper pw = p as GH_ObjectWrapper;
            if (pw == null)
            {
                DA.SetData(0, ro);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Properties not provided. Object not modified.");
                return;
            }

            // A wrapper that holds anything other than an ArchivableDictionary leaves the object
            // unmodified.
            ArchivableDictionary dict = pw.Value as ArchivableDictionary;
            if (dict == null)
            {
                DA.SetData(0, ro);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Properties not valid. Object not modified.");
                return;
            }

            // This writes the dictionary entries into the user dictionary of the object obtained
            // from the input, and the object is output afterwards.
            ro.UserDictionary.AddContentsFrom(dict);

            DA.SetData(0, ro);
        }

        #endregion

        #region GH ids

        protected override System.Drawing.Bitmap Icon => Properties.Resources.sd_set_properties_24x24;

        public override System.Guid ComponentGuid => new System.Guid("{70995D87-DC4F-4F20-8D86-0AE9A0CCD930}");

        #endregion

    }


}
