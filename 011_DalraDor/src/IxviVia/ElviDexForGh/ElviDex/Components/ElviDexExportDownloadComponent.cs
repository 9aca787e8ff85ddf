using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace DalraDor
{
    /// <summary>
    /// This component allows the user to provide a download button on the public viewer.
    /// </summary>
    public class ElviDexExportComponentDownload : ElviDexExportComponentBase
    {
        #region Constructor

        /// <summary>
        /// Constructor. Initializes all required parameters.
        /// </summary>
        public ElviDexExportComponentDownload()
          : base("Download Export", 
                "DownloadExport", 
                "Let users download a file from the ElviDex viewer.\n" +
                "CAUTION: The exported data will be publicly available from the ElviDex viewer. Use the email export if you want the exported data to be kept private.")
        { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        #endregion

        #region Methods

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            base.RegisterInputParams(pManager);
        }
        /// <summary>
        /// Unique identifier of this component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{40352d2e-fe0a-4205-89a6-1afc0d2c871e}"); }
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">A wrapper structure used to access input data and store output data.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Execute base class method
            base.SolveInstance(DA);
        }
        #endregion

        #region Properties and member variables
        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => DalraDor.Properties.Resources.ExportDownload_24;
        #endregion
    }
}
