/*
 * Passes an uploaded file through unchanged as an in-memory stream, together with its content
 * type, a file ending and the file name. The accepted MIME types are taken from the shared asset
 * utilities when the component is constructed. HandleDataStream copies the incoming stream and
 * takes the file ending from the file name when it has one, otherwise from the content type. It
 * then writes the four outputs; a missing stream or content type nulls them all.
 */
using System;
using System.IO;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Grasshopper.Parameters;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Common.Asset;

namespace DalraDor
{
    /// <summary>
    /// This class provides the Grasshopper component to import a stream from the ElviDex Viewer.
    /// </summary>
    public class ElviDexStreamImportComponent : ElviDexFileInputComponentBase
    { 
        /// <summary>
        /// Output indices returned in RegisterOutputParams and read by HandleDataStream and
        /// SetDataError.
        /// </summary>
        protected int _idx_out_stream;
        protected int _idx_out_content_type;
        protected int _idx_out_file_ending;

        /// <summary>
        /// Constructor
        /// </summary>
        public ElviDexStreamImportComponent()
          : base("Import Stream", "ImportStream",
              "Let users upload a file from the ElviDex viewer.",
              SdForGhIocContainer.AssetUtilities.GetSupportedContentTypeData().Select(d => d.MIMEType).ToList())
        {
        }

        /// <summary>
        /// Component needs to be cast a preview
        /// </summary>
        public override bool IsPreviewCapable { get { return false; } }

        /// <summary>
        /// Register Input Params
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            base.RegisterInputParams(pManager);
        }

        /// <summary>
        /// Register Output Params
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // These three outputs are added before base.RegisterOutputParams runs, and
            // RegisterFilenameOutput is set to true first; IdxFilenameOutput is written alongside
            // them.
            _idx_out_stream = pManager.AddGenericParameter("Stream", "S", "The content of the imported file as a stream.", GH_ParamAccess.item);
            _idx_out_content_type = pManager.AddTextParameter("ContentType", "C", "The content type of the imported file. CAUTION: When importing from a local file for testing, the content type will be guessed from the file ending.", GH_ParamAccess.item);
            _idx_out_file_ending = pManager.AddTextParameter("FileEnding", "E", "The file ending of the imported file. CAUTION: The file ending will be inferred from the content type, even when importing from a local file for testing.", GH_ParamAccess.item);
            RegisterFilenameOutput = true;
            base.RegisterOutputParams(pManager);
        }

        /// <summary>
        /// Main Component Content
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            base.SolveInstance(DA);
        }

        private void SetDataError(IGH_DataAccess DA)
        {
            DA.SetData(_idx_out_stream, null);
            DA.SetData(_idx_out_content_type, null);
            DA.SetData(_idx_out_file_ending, null);
            DA.SetData(IdxFilenameOutput, null);
        }

        protected override void HandleDataStream(IGH_DataAccess DA, Stream stream, string content_type, string filename = null)
        {
            // Without a stream or content type there is nothing to pass on, so all four outputs
            // are nulled.
            if (DA == null || stream == null || content_type == null)
            {
                SetDataError(DA);
                return;
            }

            // Splitting on '.' and taking the last part gives the ending from the name, so
            // 'plan.v2.dxf' yields 'dxf'. A name with no dot, such as 'readme', splits into one
            // part, and a null filename gives null; both fall back to the ending derived from the
            // content type.
            string[] fn = filename?.Split('.');
            string fileEnding = fn != null && fn.Length > 1 ? fn[fn.Length - 1] : SdForGhIocContainer.AssetUtilities.FileEndingFromContentType(content_type);

            // The incoming stream is copied from its current position into a new MemoryStream,
            // which is then rewound to the start. Downstream components therefore read the content
            // from the beginning and do not depend on the incoming stream, which this method
            // neither closes nor disposes.
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            ms.Seek(0, SeekOrigin.Begin);

            DA.SetData(_idx_out_stream, ms);
            DA.SetData(_idx_out_content_type, content_type);
            DA.SetData(_idx_out_file_ending, fileEnding);
            DA.SetData(IdxFilenameOutput, filename);
        }

        /// <summary>
        /// Exposure
        /// </summary>
        public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }

        /// <summary>
        /// Component Guid
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return GhParameterStaticComponentIds.ELVIDEX_STREAMINPUT_COMPONENT_ID_2; }
        }

        /// <summary>
        /// Icon
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ImportStream_24; }
        }
    }
}
