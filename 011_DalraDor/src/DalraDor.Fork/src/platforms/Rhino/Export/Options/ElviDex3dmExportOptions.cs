/*
 * Grasshopper component that creates default exporter options, selects the 3dm format and records
 * the requested Rhino file version, then emits the options object on the output slot inherited
 * from ElviDexExportOptionsBase. The optional Version input defaults to 8 and is range-checked to
 * 2 through 8 before anything is set. Any failed check or failed setter adds an error message and
 * returns without writing output.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using ElviDex.Public.Rhino.Export;
using DalraDor.Properties;

namespace DalraDor.Export.Option
{
    public class ElviDex3dmExportOptions : ElviDexExportOptionsBase
    {
        /// <summary>
        /// Index of the Version input, assigned during input registration and read back in
        /// SolveInstance.
        /// </summary>
        private int _idxInpVersion;

        public ElviDex3dmExportOptions()
            : base("3dm Export Options", "Export3dm",
                  "Export to a 3dm file and configure which export options to use.")
        {

        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idxInpVersion = pManager.AddIntegerParameter("Version", "V",
                "Rhino version for the 3dm export.",
                GH_ParamAccess.item, 8);

            pManager[_idxInpVersion].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IRhObjectExporterOptions exportOptions = 
                SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();

            int? version = null;
            if (DA.GetData(_idxInpVersion, ref version))
            {
                // A value outside 2..8 stops the solve before the format is set, so no
                // half-configured options are emitted; with 9 this branch fires, with 2 neither
                // does.
                if (version > 8)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Version must be <= 8.");
                    return;
                }
                if (version < 2)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Version must be >= 2");
                    return;
                }
            }

            // The format is set before the option, and a rejected format ends the solve here.
            if (!exportOptions.SetExportFormat(ElviDex.Public.Export.ExportFormat.Format3dm))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "This export format is not allowed.");
                return;
            }

            // Output is written only when the Version option is accepted; otherwise control falls
            // through to the error below.
            if (exportOptions.SetExportOption("Version",
                version))
            {
                DA.SetData(_idxOutpOption, exportOptions);
                return;
            }

            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to set export options.");
        }

        protected override System.Drawing.Bitmap Icon => Resources._3dm_export_options;
        public override Guid ComponentGuid 
            => new Guid("b64e8d69-28f8-48fd-a8d0-70c1be15d25d");
    }
}
