/*
 * Loads a geometry file uploaded through the file-input base class into Rhino geometry and
 * materials. The constructor gives the base the list of accepted MIME types. HandleDataStream is
 * handed the uploaded stream with its content type and optional file name. It maps the content
 * type to a file ending, asks RhinoLoader to read the stream, and writes the resulting data tree,
 * material list and file name to the outputs. Missing input or a thrown exception clears all three
 * outputs through SetDataError.
 */
using System;
using System.IO;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Rhino.FileIO;
using static ElviDex.Public.Grasshopper.Utils.IocContainer;
using System.Collections.Generic;
using Rhino.Render;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Grasshopper.Parameters;

namespace DalraDor
{
    /// <summary>
    /// This class provides the Grasshopper component to import a geometry from the ElviDex Viewer.
    /// </summary>
    public class ElviDexGeometryImportComponent : ElviDexFileInputComponentBase
    {
        /// <summary>
        /// Hold the output indices returned in RegisterOutputParams; HandleDataStream and
        /// SetDataError write by them, so registration must run before either writes data.
        /// </summary>
        protected int _idx_out_geometry;
        protected int _idx_out_material;

        /// <summary>
        /// Constructor
        /// </summary>
        public ElviDexGeometryImportComponent()
          : base("Import Geometry", "ImportGeo",
              "Let users upload a geometry file from the ElviDex viewer (uses headless documents, requires Rhino 7).",
                new List<string> {
                    "application/3ds",
                    "application/3dm",
                    "x-world/x-3dmf",
                    "model/vnd.3dm",
                    "application/dxf",
                    "application/dwg",
                    "application/fbx",
                    "application/wavefront-obj",
                    "application/sla",
                    "application/step",
                    "model/3mf",
                    "application/amf",
                    "application/ai",
                    "application/postscript",
                    "application/off",
                    "model/iges",
                    "application/dgn",
                    "application/pdf",
                    "application/ply",
                    "image/svg+xml",
                    "application/skp",
                    "model/stl",
                    "application/slc",
                    "application/vda",
                    "gltf+json",
                    "model/gltf-binary",
                })
        {
        }

        /// <summary>
        /// Component Needs to be cast a preview
        /// </summary>
        public override bool IsPreviewCapable { get { return true; } }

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
            // Both outputs are added before base.RegisterOutputParams runs, and
            // RegisterFilenameOutput is set to true first; IdxFilenameOutput is later written
            // alongside these two.
            _idx_out_geometry = pManager.AddGenericParameter("Object", "O", "The imported object.", GH_ParamAccess.list);
            _idx_out_material = pManager.AddGenericParameter("Material", "M", "The imported material definition.", GH_ParamAccess.list);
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

        /// <summary>
        /// Writes null to the geometry, material and filename outputs, so each output carries an
        /// explicit null instead of data.
        /// </summary>
        private void SetDataError(IGH_DataAccess DA)
        {
            DA.SetData(_idx_out_geometry, null);
            DA.SetData(_idx_out_material, null);
            DA.SetData(IdxFilenameOutput, null);
        }

        protected override void HandleDataStream(IGH_DataAccess DA, Stream stream, string content_type, string filename = null)
        {
            // Without a stream or content type there is nothing to load, so all outputs are nulled
            // and the method returns before any reading.
            if (DA == null || stream == null || content_type == null)
            {
                SetDataError(DA);
                return;
            }

            try
            {
                string exceptionMsg = "";
                var materials = new List<GH_Material> { };
                // The loader takes a file ending rather than a MIME type, so the content type is
                // mapped first; the empty materials list and message are replaced through the out
                // parameters.
                var fileEnding = AssetUtilities.FileEndingFromContentType(content_type);
                var result = RhinoLoader.LoadUsingRhino(
                    stream,
                    fileEnding,
                    true,
                    out exceptionMsg,
                    out materials);

                // A null result means the loader could not read the file; its out message is shown
                // as a warning and the method returns without writing any output.
                if (result == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Exception when reading file: {exceptionMsg}");
                    return;
                }
                // On success the geometry goes out as a data tree, the materials as a flat list,
                // and the filename, which may be null, as a single item.
                DA.SetDataTree(_idx_out_geometry, result);
                DA.SetDataList(_idx_out_material, materials);
                DA.SetData(IdxFilenameOutput, filename);
            }
            catch (Exception e)
            {
                // Anything thrown while mapping or loading becomes an error message that includes
                // the stack trace, and the outputs are then nulled.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Exception when reading file: {e.Message}{System.Environment.NewLine}{e.StackTrace}");
                SetDataError(DA);
                return;
            }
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
            // The Guid comes from a shared id table; Grasshopper matches this component in saved
            // definitions by it, so it must stay the same.
            get { return GhParameterStaticComponentIds.ELVIDEX_GEOMETRYIMPORT_COMPONENT_ID_3; }
        }

        /// <summary>
        /// Icon
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ImportGeo_24; }
        }
    }
}
