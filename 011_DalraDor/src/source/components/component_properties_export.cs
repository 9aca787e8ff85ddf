/*
 * Extends the shared properties component for export. It adds five optional item inputs (name,
 * layer, color, plot color and plot weight) after the inputs the base registers. Each is a generic
 * parameter, so no data type is rejected when data is collected.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;

namespace DalraDor
{
    public class ElviDexPropertiesComponentExport : ElviDexPropertiesComponentBase
    {
        public ElviDexPropertiesComponentExport()
            : base
            (
                "ElviDexPropertiesExport",
                "SDPropertiesExport",
                "Use this component to define properties of objects to export (name, layer, object color, plot color, plot weight)."
            )
        {
        }

        public override GH_Exposure Exposure
        {
            // Places the component in the third exposure group of its panel.
            get { return GH_Exposure.tertiary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            base.RegisterInputParams(pManager);

            // inp is reused to hold the index that each AddGenericParameter call returns, so every
            // Optional flag targets the input just added rather than a fixed position.
            int inp = pManager.AddGenericParameter("SDName", "SDName", "Name of exported object", GH_ParamAccess.item);
            pManager[inp].Optional = true;

            inp = pManager.AddGenericParameter("SDLayer", "SDLayer", "Layer of exported object", GH_ParamAccess.item);
            pManager[inp].Optional = true;

            inp = pManager.AddGenericParameter("SDColor", "SDColor", "Color of exported object", GH_ParamAccess.item);
            pManager[inp].Optional = true;

            inp = pManager.AddGenericParameter("SDPlotColor", "SDPlotColor", "Plot color of exported object", GH_ParamAccess.item);
            pManager[inp].Optional = true;

            inp = pManager.AddGenericParameter("SDPlotWeight", "SDPlotWeight", "Plot weight of exported object", GH_ParamAccess.item);
            pManager[inp].Optional = true;
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{687536FF-A0D6-495D-81E0-76316D6E2FA3}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.sd_export_properties_24x24;
            }
        }
    }
}
