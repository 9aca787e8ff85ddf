/*
 * Creates export options that only select PDF. There are no inputs: each solution takes the
 * factory defaults, sets the format to PDF and writes the object to the output index held by the
 * base class.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Rhino.Export;
using System;

namespace DalraDor.Export.Option
{
    public class ElviDexPdfExportOptions : ElviDexExportOptionsBase
    {
        public ElviDexPdfExportOptions()
          : base("Pdf Export Options", "ExportPdf", "Export to a Pdf file.")
        {
        }

        /// <summary>
        /// No inputs are registered, so the component needs nothing connected and its output does
        /// not depend on any input.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Create ElviDexRhObjectExporterOptions object with default values.
            var options = SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();
            options.SetExportFormat(ElviDex.Public.Export.ExportFormat.FormatPdf);

            DA.SetData(_idxOutpOption, options);
        }

        protected override System.Drawing.Bitmap Icon => DalraDor.Properties.Resources.pdf_export_options;

        public override Guid ComponentGuid => new Guid("faf07840-d0ad-4f10-bafd-9367d404ac98");
    }
}
