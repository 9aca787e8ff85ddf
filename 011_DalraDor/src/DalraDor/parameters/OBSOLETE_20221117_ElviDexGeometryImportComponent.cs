/*
 * A hidden Grasshopper component that turns an uploaded geometry file, given as a stream plus a
 * content type, into Rhino objects and materials on its two outputs. It hands its name,
 * description and content-type list to ElviDexFileInputComponentBase and adds an Object and a
 * Material output after the base class's own outputs. HandleDataStream maps the content type to a
 * file ending, loads the stream through the Rhino loader, and writes the objects as a data tree
 * and the materials as a list.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using ElviDex.Public.Grasshopper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor
{
    [Obsolete("This component is obsolete.")]
    public class OBSOLETE_20221117_ElviDexGeometryImportComponent : ElviDexFileInputComponentBase
    {
        /// <summary>
        /// Some formats appear under more than one content type, such as AI and EPS via
        /// application/ai and application/postscript, so each alias maps to the same format.
        /// </summary>
        public OBSOLETE_20221117_ElviDexGeometryImportComponent()
          : base( "Import Geometry",
                 "ImportGeo",
                 "Let users upload a geometry file from the ElviDex viewer (uses headless documents, requires Rhino 7).",
                 new List<string> { "application/3ds",
                                    "application/3dm",          // Rhino 3DM
                                    "x-world/x-3dmf",
                                    "model/vnd.3dm",
                                    "application/dxf",          // DXF
                                    "application/dwg",          // DWG
                                    "application/fbx",          // Autodesk FBX®
                                    "application/wavefront-obj", // Wavefront
                                    "application/sla",          // SLA
                                    "application/step",          // STEP
                                    "model/3mf",                 // 3mf
                                    "application/amf",           // AMF
                                    "application/ai",            // AI & EPS
                                    "application/postscript",    // EPS
                                    "application/off",           // OFF
                                    "model/iges",                // IGES
                                    "application/dgn",           // Bentley DGN
                                    "application/pdf",           // PDF
                                    "application/ply",           // PLY
                                    "image/svg+xml",             // SVG
                                    "application/skp",           // SKP
                                    "model/stl",                 // STL
                                    "application/slc",           // SLC
                                    "application/vda",           // VDA-FS
                 } )
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                // Hidden exposure keeps the component off the toolbar panels, while documents that
                // already contain it still resolve it by ComponentGuid.
                return GH_Exposure.hidden;
            }
        }

        public override bool IsPreviewCapable
        {
            get { return true; }
        }

        #region IO PARAMETERS

        /// <summary>
        /// These indices are filled in RegisterOutputParams and are offsets after the base outputs,
        /// so every SetData call must use them rather than fixed numbers.
        /// </summary>
        protected int _idx_out_geometry;
        protected int _idx_out_material;

        protected override void RegisterInputParams( GH_InputParamManager pManager )
        {
            base.RegisterInputParams( pManager );
        }

        protected override void RegisterOutputParams( GH_OutputParamManager pManager )
        {
            base.RegisterOutputParams( pManager );

            // Declared with list access, yet HandleDataStream writes this output with SetDataTree,
            // so the loader's tree structure is passed through as is.
            _idx_out_geometry = pManager.AddGenericParameter( "Object", "O", "The imported object.", GH_ParamAccess.list );
            _idx_out_material = pManager.AddGenericParameter( "Material", "M", "The imported material definition.", GH_ParamAccess.list );
        }
        #endregion

        #region MAIN COMPONENT LOGIC

        protected override void SolveInstance( IGH_DataAccess DA )
        {
            base.SolveInstance( DA );
        }

        private void SetDataError( IGH_DataAccess DA )
        {
            // Clears both outputs with null so a failed read leaves no stale objects downstream.
            DA.SetData( _idx_out_geometry, null );
            DA.SetData( _idx_out_material, null );
        }

        protected override void HandleDataStream( IGH_DataAccess DA, System.IO.Stream stream, string content_type, string filename = null )
        {
            // A missing stream or content type clears the outputs and returns without adding a
            // runtime message.
            if ( DA == null || stream == null || content_type == null )
            {
                SetDataError( DA );
                return;
            }

            try
            {
                String log = "";
                List<Grasshopper.Kernel.Types.GH_Material> materials = new List<Grasshopper.Kernel.Types.GH_Material>();
                var extension = SdForGhIocContainer.AssetUtilities.FileEndingFromContentType( content_type );

                // The out parameters replace the empty log and material list built above, so those
                // initial values only satisfy definite assignment.
                var result = SdForGhIocContainer.RhinoLoader.LoadUsingRhino( stream, extension, out log, out materials );

                // A null result means the load failed, and the log is the only detail; unlike the
                // catch branch, this path does not clear the outputs.
                if ( result == null )
                {
                    AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Exception when reading file: " + log );
                }
                else
                {
                    DA.SetDataTree( _idx_out_geometry, result );
                    DA.SetDataList( _idx_out_material, materials );
                }
            }
            catch ( Exception e )
            {
                // Exceptions from the file-ending lookup, the loader or the output writes all land
                // here and are shown on the component.
                AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Exception when reading file: " + e.Message );
                SetDataError( DA );
            }
        }
        #endregion

        public override Guid ComponentGuid
        {
            // Saved definitions find this component by this Guid, so changing it would leave
            // existing documents unable to load it.
            get { return GhParameterStaticComponentIds.ELVIDEX_GEOMETRYIMPORT_COMPONENT_ID; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImportGeo_24;
            }
        }
    }
}
