using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;
using System.Linq;

namespace DalraDor
{
    /// <summary>
    /// Utility component to pack several streams into a zip archive.
    /// </summary>
    public class ZipStreamsComponent : GH_Component
    {
        public ZipStreamsComponent()
            : base("Zip streams", "ZipStreams", "Create a memory stream for a zip archive containing the input streams with their corresponding file names. The zip file can be exported using the Stream Export Options.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs")
        { }

        /// <summary>
        /// Register input parameters.
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Streams", "S", "List of streams to be zipped.", GH_ParamAccess.list);
            pManager.AddTextParameter("Filenames", "N", "List of filenames for each stream (including extensions).", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Stream", "S", "A memory stream for the resulting zip file.", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var streams = new List<IGH_Goo>();
            if (!DA.GetDataList(0, streams))
                return;
            var streamList = streams.Select(g => g.CastTo<Stream>(out var s) ? s : null).ToList();
            if (streamList.Any(s => s == null))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one stream is invalid");
                return;
            }

            var filenames = new List<GH_String>();
            if (!DA.GetDataList(1, filenames))
                return;
            var filenameList = filenames.Select(g => g.Value).ToList();
            if (streamList.Count != filenameList.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Please provide the same number of streams and filenames.");
                return;
            }

            var memoryStream = new MemoryStream();
            using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
            {
                for (int i = 0; i < streamList.Count; i++)
                {
                    using (var entryStream = archive.CreateEntry(filenameList[i].Replace('\\', '/')).Open())
                    {
                        if (streamList[i].CanSeek)
                            streamList[i].Seek(0, SeekOrigin.Begin); // Ensure the stream is at the beginning
                        streamList[i].CopyTo(entryStream);
                    }
                }
            }
            memoryStream.Position = 0; // Reset position to the beginning of the memory stream
            DA.SetData(0, memoryStream);
        }

        /// <summary>
        /// Icon for the utility component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ZipStreams_24;

        /// <summary>
        /// Set the appropriate exposure level.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        /// <summary>
        /// ComponentGUID.
        /// </summary>
        public override Guid ComponentGuid => new Guid("938E3EF2-F8E6-4126-A32C-D8BA37720C06");

        /// <summary>
        /// We do not want preview capabilities.
        /// </summary>
        public override bool IsPreviewCapable => false;
    }
}
