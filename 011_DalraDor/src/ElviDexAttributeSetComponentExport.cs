/*
 * Adds six optional inputs to the base attribute-set component, describing how an exported object
 * is named, layered, coloured and plotted. The base class registers its own inputs first and these
 * six are appended after them, so their positions depend on how many inputs the base adds. The
 * remaining members only set how the component is listed, identified and drawn.
 */
using System;
using Grasshopper.Kernel;
using Rhino.DocObjects;
using Rhino.Display;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using ElviDex.Public.Grasshopper.Parameters;

namespace DalraDor
{
    public class ElviDexAttributeSetComponentExport : ElviDexAttributeSetComponentBase
    {
        /// <summary>
        /// Passes the display name, nickname, description and subcategory string to the base
        /// attribute-set constructor.
        /// </summary>
        public ElviDexAttributeSetComponentExport()
            : base("Export Attributes", "ExportAttr",
                "Define attributes that can be attached to objects to be exported using the Attach Attributes component. Those properties will be used only if they make sense in the chosen export format.",
                "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs")
        { }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.tertiary;
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The base inputs are registered first, so the six inputs below follow them. Each
            // index returned by AddGenericParameter is used right away to mark that input
            // optional, so the component can solve with any of them left unconnected.
            base.RegisterInputParams(pManager);

            int index = pManager.AddGenericParameter("Name", "Name", "Name of exported object", GH_ParamAccess.item);
            pManager[index].Optional = true;
            index = pManager.AddGenericParameter("Layer", "Layer", "Layer of exported object. Overridden by the Nested Layer input if it exists.", GH_ParamAccess.item);
            pManager[index].Optional = true;
            index = pManager.AddGenericParameter("NestedLayer", "NestedLayer", "Nester Layer of exported object", GH_ParamAccess.item);
            pManager[index].Optional = true;
            index = pManager.AddGenericParameter("Color", "Color", "Color of exported object", GH_ParamAccess.item);
            pManager[index].Optional = true;
            index = pManager.AddGenericParameter("PlotColor", "PlotColor", "Plot Color of exported object", GH_ParamAccess.item);
            pManager[index].Optional = true;
            index = pManager.AddGenericParameter("PlotWeight", "PlotWeight", "Plot Weight of exported object", GH_ParamAccess.item);
            pManager[index].Optional = true;
        }

        /// <summary>
        /// Grasshopper uses this fixed Guid to recognise the component in saved definitions, so
        /// changing it breaks existing files that contain it.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{6590b256-d099-45ef-b3af-77feba615d81}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.export_attributes;
            }
        }
    }
}
