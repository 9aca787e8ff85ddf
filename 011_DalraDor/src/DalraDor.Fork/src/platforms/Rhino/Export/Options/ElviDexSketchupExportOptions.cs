/*
 * Grasshopper component that builds Sketchup export options from its inputs and emits them on the
 * output slot inherited from ElviDexExportOptionsBase. The constructor prepares a list of save-as
 * type names, which AddedToDocument hands to AddValueListOptions for the SaveAsType input, so the
 * list must exist before the component is placed in a document. SolveInstance starts from factory
 * defaults, sets the Sketchup format, parses the save-as text into SketchupSaveAsType, and then
 * applies the polygon settings. The two polygon sub-options are read only when polygon export is
 * enabled. Any failed parse or check adds an error and returns before output is written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using ElviDex.Public.Rhino.Export;
using DalraDor.Properties;

namespace DalraDor.Export.Option
{
    /// <summary>
    /// Enables the export to a Sketchup file with configurable export options
    /// </summary>
    public class ElviDexSketchupExportOptions : ElviDexExportOptionsBase
    {
        private int _idxInpSaveAsType;
        private int _idxInpExportPlanarRegionsAsPolygons;
        private int _idxInpCullUnnecessaryVertices;
        private int _idxInpMinimumFaceCount;

        /// <summary>
        /// Names of SketchupSaveAsType values, built once per component instance and reused
        /// whenever the component is added to a document.
        /// </summary>
        private readonly List<string> saveAsSTypeOptions;

        public ElviDexSketchupExportOptions()
            : base("Sketchup Export Options", "ExportSkp",
                  "Export to a Sketchup file and configure which export options to use.")
        {

            // Enum.GetNames orders names by their underlying values, so after Reverse the list
            // begins with the highest-valued member.
            saveAsSTypeOptions = Enum.GetNames(typeof(SketchupSaveAsType)).ToList();
            saveAsSTypeOptions.Reverse();

        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The default text is the enum name of Sketchup2021, so the parse in SolveInstance
            // succeeds when the input is left at its default.
            _idxInpSaveAsType = pManager.AddTextParameter("SaveAsType", "S", "Save As Type.",
                GH_ParamAccess.item, Enum.GetName(typeof(SketchupSaveAsType), SketchupSaveAsType.Sketchup2021));
            _idxInpExportPlanarRegionsAsPolygons = pManager.AddBooleanParameter("ExportPlanarRegionsAsPolygons", "E",
                "Export Planar Regions As Polygons", GH_ParamAccess.item, true);
            _idxInpCullUnnecessaryVertices = pManager.AddBooleanParameter("CullUnnecessaryVertices", "C",
                "Cull Unnecessary Vertices. Ignored if 'Export Planar Regions As Polygons' is 'false'.", 
                GH_ParamAccess.item, true);
            _idxInpMinimumFaceCount = pManager.AddIntegerParameter("MinimumFaceCount", "F",
                "Minimum Face Count. Ignored if 'Export Planar Regions As Polygons' is 'false'.",
                GH_ParamAccess.item, 2);

            pManager[_idxInpExportPlanarRegionsAsPolygons].Optional = true;
            pManager[_idxInpCullUnnecessaryVertices].Optional = true;
            pManager[_idxInpMinimumFaceCount].Optional = true;
        }

        public override void AddedToDocument(GH_Document document)
        {

            // The second argument is the reversed name list built in the constructor; it must be
            // passed before base.AddedToDocument runs.
            AddValueListOptions(_idxInpSaveAsType, saveAsSTypeOptions, null);

            base.AddedToDocument(document);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IRhObjectExporterOptions exportOptions = 
                SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();

            // The return value is ignored here, unlike in the 3dm component, so a rejected format
            // does not stop the solve.
            exportOptions.SetExportFormat(ElviDex.Public.Export.ExportFormat.FormatSkp);

            string saveAsTypeStr = null;
            DA.GetData(_idxInpSaveAsType, ref saveAsTypeStr);
            // Enum.TryParse with this overload is case-sensitive: "Sketchup2021" parses, while
            // "sketchup2021" or a null string takes the error branch.
            if (!Enum.TryParse(saveAsTypeStr, out SketchupSaveAsType saveAsType))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    $"Specified 'Sketchup' type {saveAsTypeStr} is not supported");
                return;
            }
            exportOptions.SetExportOption("SaveAsType",
                saveAsType);


            bool exportAsPolygon = false;
            DA.GetData(_idxInpExportPlanarRegionsAsPolygons, ref exportAsPolygon);
            exportOptions.SetExportOption("ExportPlanarRegionsAsPolygons", exportAsPolygon);
            // When polygon export is false, the cull and face-count inputs are not read and those
            // options keep their factory defaults.
            if (exportAsPolygon)
            {
                bool cullUnnecessaryVertices = false;
                DA.GetData(_idxInpCullUnnecessaryVertices, ref cullUnnecessaryVertices);
                exportOptions.SetExportOption("CullUnnecessaryVertices", cullUnnecessaryVertices);

                int minimumFaceCount = 0;
                DA.GetData(_idxInpMinimumFaceCount, ref minimumFaceCount);
                // With the default of 2 the check passes; a value of 1 or 0 stops the solve with
                // no output.
                if (minimumFaceCount < 2)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                        "Face count needs to be higher than 2.");
                    return;
                }
                exportOptions.SetExportOption("MinimumFaceCount", minimumFaceCount);
            }

            // Reached only when every check above has passed.
            DA.SetData(_idxOutpOption, exportOptions);
        }

        protected override System.Drawing.Bitmap Icon => Resources.skp_export_options;
        public override Guid ComponentGuid
            => new Guid("df6605d4-32d5-4c5c-aa4a-03b32f25b68b");
    }


    /// <summary>
    /// Parameter class to allow users to manually input export options using the Grasshopper parameter
    /// input interface.
    /// </summary>
    public class ElviDexExportOptionsParamComponent : ElviDex.Public.Grasshopper.Parameters.ExportOptionsParam
    {
    }
}
