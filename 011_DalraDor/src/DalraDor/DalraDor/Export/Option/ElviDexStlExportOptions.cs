/*
 * Builds STL export options with a single choice between ASCII and binary output. SolveInstance
 * takes the factory defaults, fixes the format to STL, maps the File Format text to
 * StlExportFileAs, and writes the ExportFileAs option before setting the output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Rhino.Export;
using System;
using System.Collections.Generic;

namespace DalraDor.Export.Option
{
    public class ElviDexStlExportOptions : ElviDexExportOptionsBase
    {
        int _idxInpExportFileAs;

        public ElviDexStlExportOptions()
            : base("Stl Export Options", "ExportStl", "Export to a stl file and configure which export options to use.")
        {
        }

        /// <summary>
        /// This list is built from the StlExportFileAs enum. AddedToDocument hands it to
        /// AddValueListOptions for the File Format input.
        /// </summary>
        List<string> valueListOptions = ConvertEnumToList<StlExportFileAs>();

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idxInpExportFileAs = pManager.AddTextParameter("File Format", "F", "Export file as binary or ASCII.", GH_ParamAccess.item, "Binary");
            pManager[_idxInpExportFileAs].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }

        public override void AddedToDocument(GH_Document document)
        {
            AddValueListOptions(_idxInpExportFileAs, valueListOptions);

            base.AddedToDocument(document);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Create ElviDexRhObjectExporterOptions object with default values.
            var options = SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();
            options.SetExportFormat(ElviDex.Public.Export.ExportFormat.FormatStl);

            // This stays null when no text arrives, and the null is written as the ExportFileAs
            // option.
            StlExportFileAs? exportFileAs = null;
            string exportFileAs_inp = null;
            DA.GetData(_idxInpExportFileAs, ref exportFileAs_inp);
            if (exportFileAs_inp != null)
            {
                // Matching is case-insensitive, so both the "Binary" default and "BINARY" give
                // Binary.
                switch (exportFileAs_inp.ToLower())
                {
                    case "ascii":
                        exportFileAs = StlExportFileAs.ASCII;
                        break;
                    case "binary":
                        exportFileAs = StlExportFileAs.Binary;
                        break;
                    // Any other text adds an error and returns before SetData, so no options are
                    // output.
                    default:
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Export format has to be either ASCII or Binary");
                        return;
                }
            }
            options.SetExportOption(StlExportOptionNames.ExportFileAs, exportFileAs);

            DA.SetData(_idxOutpOption, options);
        }

        protected override System.Drawing.Bitmap Icon => DalraDor.Properties.Resources.stl_export_options;

        public override Guid ComponentGuid => new Guid("1c9df23c-61d5-4799-b235-62337ae9b709");
    }
}
