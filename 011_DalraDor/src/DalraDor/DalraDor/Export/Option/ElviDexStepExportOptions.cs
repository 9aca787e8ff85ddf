/*
 * Builds STEP export options from three optional inputs: a schema name and two flags.
 * SolveInstance starts from the factory defaults, fixes the format to STEP, maps the schema text
 * to StpSchema, sets both flags, then writes the object to the output. An unknown schema name adds
 * an error and returns before the output is set.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Rhino.Export;
using System;
using System.Collections.Generic;

namespace DalraDor.Export.Option
{
    public class ElviDexStepExportOptions : ElviDexExportOptionsBase
    {
        /// <summary>
        /// These indices are returned at registration and read back by AddedToDocument and
        /// SolveInstance.
        /// </summary>
        private int _idxInpSchema;
        private int _idxInpExportParameterSpaceCurves;
        private int _idxInpSplitClosedSurfaces;

        public ElviDexStepExportOptions()
          : base("Step Export Options", "ExportStep", "Export to a step file and configure which export options to use.")
        {
        }

        /// <summary>
        /// These three names match the StpSchema values the switch accepts. AddedToDocument hands
        /// them to AddValueListOptions for the Schema input.
        /// </summary>
        List<string> schemaValueListOptions = new List<string>() { "AP203ConfigControlDesign", "AP214AutomotiveDesign", "AP214AutomotiveDesignCC2" };

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idxInpSchema = pManager.AddTextParameter("Schema", "Sc", "STEP Schema", GH_ParamAccess.item, StpSchema.AP203ConfigControlDesign.ToString());
            _idxInpExportParameterSpaceCurves = pManager.AddBooleanParameter("Space Curves", "SC", "Export parameter space curves", GH_ParamAccess.item, false);
            _idxInpSplitClosedSurfaces = pManager.AddBooleanParameter("Split Closed Surfaces", "Sp", "Split closed surfaces", GH_ParamAccess.item, true);

            pManager[_idxInpSchema].Optional = true;
            pManager[_idxInpExportParameterSpaceCurves].Optional = true;
            pManager[_idxInpSplitClosedSurfaces].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }

        public override void AddedToDocument(GH_Document document)
        {
            AddValueListOptions(_idxInpSchema, schemaValueListOptions);

            base.AddedToDocument(document);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Create ElviDexRhObjectExporterOptions object with default values.
            var options = SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();
            options.SetExportFormat(ElviDex.Public.Export.ExportFormat.FormatStep);

            string schema_inp = null;
            // AP203ConfigControlDesign is used when no text arrives, which is the same value the
            // input defaults to.
            StpSchema schema = StpSchema.AP203ConfigControlDesign;
            DA.GetData(_idxInpSchema, ref schema_inp);
            if(schema_inp != null)
            {
                // Lower-casing allows any casing, so "ap214AUTOMOTIVEdesign" selects
                // AP214AutomotiveDesign.
                switch (schema_inp.ToLower())
                {
                    case "ap203configcontroldesign":
                        schema = StpSchema.AP203ConfigControlDesign;
                        break;
                    case "ap214automotivedesign":
                        schema = StpSchema.AP214AutomotiveDesign;
                        break;
                    case "ap214automotivedesigncc2":
                        schema = StpSchema.AP214AutomotiveDesignCC2;
                        break;
                    // Any other name returns before SetData, so nothing reaches the output in this
                    // solution.
                    default:
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Specified schema is not supported");
                        return;
                }
            }
            options.SetExportOption(StpExportOptionNames.Schema, schema);

            // The false initialisers survive only when GetData yields no value; otherwise the
            // value read overwrites them. Split Closed Surfaces therefore defaults to true through
            // its input default, not through this local.
            bool exportParameterSpaceCurves = false;
            DA.GetData(_idxInpExportParameterSpaceCurves, ref exportParameterSpaceCurves);
            if (exportParameterSpaceCurves)
                options.SetExportOption(StpExportOptionNames.ExportParameterSpaceCurves, true);
            else
                options.SetExportOption(StpExportOptionNames.ExportParameterSpaceCurves, false);

            bool splitClosedSurfaces = false;
            DA.GetData(_idxInpSplitClosedSurfaces, ref splitClosedSurfaces);
            if (splitClosedSurfaces)
                options.SetExportOption(StpExportOptionNames.SplitClosedSurfaces, true);
            else
                options.SetExportOption(StpExportOptionNames.SplitClosedSurfaces, false);

            // This line is reached only when the schema name is recognised or absent.
            DA.SetData(_idxOutpOption, options);
        }

        protected override System.Drawing.Bitmap Icon => DalraDor.Properties.Resources.stp_export_options;

        public override Guid ComponentGuid => new Guid("bed340b7-1309-4370-b563-04be75b86bee");
    }
}
