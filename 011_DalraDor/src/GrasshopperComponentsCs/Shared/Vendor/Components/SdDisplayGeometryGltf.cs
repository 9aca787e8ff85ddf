/*
 * Abstract Grasshopper component that previews geometry with glTF 2.0 materials in Rhino viewports
 * and saves it as a binary glTF file. IterateParameterData pairs each input geometry with its
 * material and optional instance transforms, and the mesh pass, the wire pass and the clipping box
 * all walk that same sequence. SolveInstance produces no outputs and only posts messages about the
 * inputs. The mesh pass caches converted display materials by material hash code and drops entries
 * unused in the latest pass. Derived classes supply CreateGltfV2Asset, which the context-menu save
 * action calls.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Grasshopper.Components;
using ElviDex.Public.Grasshopper.Display;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Material;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Ui;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Rhino.Display;
using System.Drawing;
using Rhino.Geometry.Collections;

namespace DalraDor
{
    public abstract class SdDisplayGeometryGltfSingleBaseComponent : GH_Component
    {
        protected override System.Drawing.Bitmap Icon => Properties.Resources.glTFDisplay_24;

        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Input indices captured at registration; the drawing, bounding-box and save code all
        /// index Params.Input with them.
        /// </summary>
        int _idx_inp_geometry;
        int _idx_inp_material;

        /// <summary>
        /// Converted display materials keyed by the material's hash code. The cache is filled and
        /// pruned only in DrawViewportMeshes, so it holds just the materials seen in the last mesh
        /// pass.
        /// </summary>
        private Dictionary<int, DisplayMaterial> DisplayMaterialCache = new Dictionary<int, DisplayMaterial>();

        public SdDisplayGeometryGltfSingleBaseComponent() : base(
            "\u200B\u200B\u200B\u200B\u200B\u200B\u200BglTF 2.0 Display",
            "glTFDisplay",
            "Display geometry in ElviDex's viewer using glTF 2.0 materials.\n\nChange the nickname of this component to create a named output, which can be used in ElviDex's Viewer API.",
            "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BDisplay")
        {
            // Both services are resolved once per instance from the shared container.
            SdToGhMaterialConverter = SdForGhIocContainer.Container.Resolve<ISdToGhMaterialConverter>();
            SdGhDisplayComponentUtils = SdForGhIocContainer.Container.Resolve<ISdGhDisplayComponentUtils>();
    }

        private ISdToGhMaterialConverter SdToGhMaterialConverter { get; set; }
        protected ISdGhDisplayComponentUtils SdGhDisplayComponentUtils { get; private set; }

        /// <summary>
        /// Builds the complete glTF asset from the two input parameters for saving. report carries
        /// conversion warnings, which are shown to the user when not empty.
        /// </summary>
        protected abstract IAssetGeometry CreateGltfV2Asset(IGH_Param geom_param, IGH_Param mat_param, out string report);

        #region Input and output

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            _idx_inp_geometry = pManager.AddGeometryParameter(
                "Geometry",
                "G",
                "All of the geometry coming in here will be converted to meshes, polylines, or points and included in a single glTF asset to be displayed in ElviDex's Viewer.",
                GH_ParamAccess.list);

            _idx_inp_material = pManager.AddParameter(
                new MaterialParam(),
                "Material",
                "M",
                "List of materials to be assigned to branches of geometry.",
                GH_ParamAccess.list);
            // The material input is optional, so geometry without any material still previews,
            // using the default material in the mesh pass.
            pManager[_idx_inp_material].Optional = true;
        }

        /// <summary>
        /// There are no outputs; the component acts only through viewport preview and the save
        /// menu.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

    #endregion

    #region Handle Input

    /// <summary>
    /// The <see cref="GH_Component.SolveInstance(global::Grasshopper.Kernel.IGH_DataAccess)"/> override for <see cref="SdDisplayGeometryGltfSingleBaseComponent"/>.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Check if we got more than one material in a tree branch.
            if ((DA.GetDataTree(
                    _idx_inp_material,
                 out GH_Structure<MaterialGoo> tmp_material_goo)) &&
                (tmp_material_goo.PathCount > 1))
            {
                // The solve continues after this warning, so it blocks neither preview nor saving.
                AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Warning,
                    "Parameter M (ElviDexMaterial) does not support tree data. " +
                    "Supply a single material or a list of materials. " +
                    "List items will be matched to branches of Geometry.");
            }

            // check input materials
            System.Collections.Generic.List<string> mat = new List<string>() { "Material" };
            // Walks the component's input data under the name "Material". Each item that converts
            // to a material of a version other than GLTF2 adds a remark, and items that do not
            // convert are ignored.
            foreach (var item in SdForGhIocContainer.GhIterators.ComponentNamedInputDataIterator(this, mat))
            {
                if (item.ContainsKey("Material"))
                {
                    IGH_Goo mat_goo = item["Material"];
                    IMaterial mat_base = SdForGhIocContainer.GhMaterialFactory.TryCreateFromGrasshopperGoo(mat_goo);
                    if (mat_base != null && mat_base.Version != MaterialVersion.GLTF2)
                    {
                        AddRuntimeMessage(
                            GH_RuntimeMessageLevel.Remark,
                            "Use the \"glTF 2.0 Material\" component if the resulting glTF shall not use extensions specific to ElviDex.");
                    }
                }
            }

            // Check if we got any groups in the geo parameter.
            if ((DA.GetDataTree(
                    _idx_inp_geometry,
                 out GH_Structure<IGH_GeometricGoo> tmp_geom_goo)) &&
                (tmp_geom_goo.ToArray().Any((objGeom_goo) => 
                    (objGeom_goo is GH_GeometryGroup) )))
            {
                // A group anywhere in the geometry tree gives a single warning, and the solve does
                // not stop.
                AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Warning,
                    "Groups are not supported by the display components. Consider ungrouping them if you wish to include them to the scene.");
            }
        }

        #endregion

        #region Functionality

        public override bool IsPreviewCapable
        {
            get
            {
                // Preview is turned off when the instance info reports running on EC2, so the
                // component is not previewed there.
                if (SdForGhIocContainer.InstanceInfoAwsPublic.RunningOnEC2)
                    return false;
                else
                    return true;
            }
        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            IGH_Param paramGeometries = base.Params.Input[_idx_inp_geometry];
            IGH_Param paramMaterial = base.Params.Input[_idx_inp_material];

            // Hashes of every material met in this pass; after the loop they are used to prune the
            // cache.
            var matHashUsed = new HashSet<int>();

            foreach (var data in SdGhDisplayComponentUtils.IterateParameterData(paramGeometries, paramMaterial))
            {
                var geometricGoo = data.GeometricGoo;
                var material = data.Material;
                var transformations = data.Transformations;

                // Only goo that can draw itself is drawn. Other goo is skipped in both draw passes
                // but still counts toward ClippingBox.
                if (geometricGoo is IGH_PreviewData previewData)
                {
                    GH_PreviewMeshArgs shaderArgs;
                    if (material != null)
                    {
                        // Materials are identified only by hash code, so two materials with the
                        // same hash share one cached display material.
                        var hash = material.GetHashCode();
                        if (!matHashUsed.Contains(hash))
                        {
                            matHashUsed.Add(hash);
                        }
                        DisplayMaterial dispMat = null;
                        // Selection replaces the material with the selected shade, but the hash
                        // was already recorded, so a cached entry survives while the component is
                        // selected.
                        if (Attributes.Selected)
                            dispMat = args.ShadeMaterial_Selected;
                        else if (DisplayMaterialCache.ContainsKey(hash))
                            dispMat = DisplayMaterialCache[hash];
                        else
                        {
                            // The first time a hash is seen, the material is converted and the
                            // result is cached for later redraws.
                            dispMat = SdToGhMaterialConverter.DisplayMaterialFromElviDexMaterial(material, true, args, this);
                            DisplayMaterialCache.Add(hash, dispMat);
                        }
                        shaderArgs = new GH_PreviewMeshArgs(
                          args.Viewport,
                          args.Display,
                          dispMat,
                          args.MeshingParameters
                          );
                    }
                    else
                    {
                        // Without a material, the default material is created and converted on
                        // every draw and is not cached.
                        DisplayMaterial dispMat = Attributes.Selected ?
                          args.ShadeMaterial_Selected :
                          SdToGhMaterialConverter.DisplayMaterialFromElviDexMaterial(
                            SdForGhIocContainer.GhMaterialFactory.CreateDefault(),
                            false, args, this);
                        shaderArgs = new GH_PreviewMeshArgs(
                          args.Viewport,
                          args.Display,
                          dispMat,
                          args.MeshingParameters
                          );
                    }
                    // Null transforms mean one plain draw; otherwise the geometry is drawn once
                    // per transform, so three transforms give three instances. Each push is paired
                    // with a pop so that later draws keep the untransformed model matrix.
                    if (transformations == null)
                    {
                        previewData.DrawViewportMeshes(shaderArgs);
                    }
                    else
                    {
                        foreach (var iTrafo in transformations)
                        {
                            shaderArgs.Pipeline.PushModelTransform(iTrafo);
                            previewData.DrawViewportMeshes(shaderArgs);
                            shaderArgs.Pipeline.PopModelTransform();
                        }
                    }
                }
            }
            // Keys are copied with ToList because removing entries while enumerating the live key
            // collection would throw. For example, with cache {A,B} and {A} used in this pass, B
            // is removed.
            foreach (var dispMatHash in DisplayMaterialCache.Keys.ToList())
            {
                if (!matHashUsed.Contains(dispMatHash))
                {
                    DisplayMaterialCache.Remove(dispMatHash);
                }
            }
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            // Uses the same iteration as the mesh pass, with no material cache and no pruning.
            IGH_Param paramGeometries = base.Params.Input[_idx_inp_geometry];
            IGH_Param paramMaterial = base.Params.Input[_idx_inp_material];

            foreach (var data in SdGhDisplayComponentUtils.IterateParameterData(paramGeometries, paramMaterial))
            {
                var geometricGoo = data.GeometricGoo;
                var material = data.Material;
                var transformations = data.Transformations;

                if (geometricGoo is IGH_PreviewData previewData)
                {
                    GH_PreviewWireArgs shaderArgs;
                    // Curves, points and other geometry that is not a mesh, brep or surface take
                    // the material colour as wire colour. Meshes, breps, surfaces and anything
                    // without a material keep the viewport's standard wire colour.
                    if (!IsMeshOrBrepOrSurface(geometricGoo) && material != null)
                    {
                        Color col = material.Color;
                        if (Attributes.Selected)
                            col = args.WireColour_Selected;
                        shaderArgs = new GH_PreviewWireArgs(
                          args.Viewport,
                          args.Display,
                          col,
                          args.DefaultCurveThickness
                          );
                    }
                    else
                    {
                        System.Drawing.Color color = Attributes.Selected ? args.WireColour_Selected :
                          args.WireColour;
                        shaderArgs = new GH_PreviewWireArgs(
                          args.Viewport,
                          args.Display,
                          color,
                          args.DefaultCurveThickness
                          );
                    }
                    if (transformations == null)
                    {
                        previewData.DrawViewportWires(shaderArgs);
                    }
                    else
                    {
                        foreach (var iTrafo in transformations)
                        {
                            shaderArgs.Pipeline.PushModelTransform(iTrafo);
                            previewData.DrawViewportWires(shaderArgs);
                            shaderArgs.Pipeline.PopModelTransform();
                        }
                    }
                }
            }

        }

        public override BoundingBox ClippingBox
        {
            get
            {
                IGH_Param paramGeometries = base.Params.Input[_idx_inp_geometry];
                IGH_Param paramMaterial = base.Params.Input[_idx_inp_material];

                // The box stays Unset when there is no geometry, and Rhino treats an Unset box as
                // invalid.
                BoundingBox bbox = BoundingBox.Unset;

                foreach (var data in SdGhDisplayComponentUtils.IterateParameterData(paramGeometries, paramMaterial))
                {
                    var geometricGoo = data.GeometricGoo;
                    var transformations = data.Transformations;

                    // The goo's own box may be invalid; the fallback computes it with the identity
                    // transform.
                    var objectBbox = geometricGoo.Boundingbox;
                    if (!objectBbox.IsValid)
                        objectBbox = geometricGoo.GetBoundingBox(Transform.Identity);
                    if (transformations == null)
                    {
                        bbox.Union(objectBbox);
                    }
                    else
                        foreach (var iTrafo in transformations)
                        {
                            // BoundingBox is a struct, so this copy is transformed while
                            // objectBbox stays unchanged for the next transform.
                            var trafoBbox = objectBbox;
                            trafoBbox.Transform(iTrafo);
                            bbox.Union(trafoBbox);
                        }
                }
                return bbox;  
            }
        }

        /// <summary>
        /// Checks only these three goo types; every other goo, including curves and points, returns
        /// false.
        /// </summary>
        private bool IsMeshOrBrepOrSurface(IGH_Goo goo)
        {
            if (goo is GH_Mesh) return true;
            if (goo is GH_Brep) return true;
            if (goo is GH_Surface) return true;
            return false;
        }
        #endregion


        #region Add to viewers menu

        public override bool AppendMenuItems(ToolStripDropDown menu)
        {
            // The base items are added first and the save button goes at the end of the menu; the
            // base result is passed through.
            bool ret = base.AppendMenuItems(menu);
            var glb_save_btn = new ToolStripButton("Save glTF 2.0");
            glb_save_btn.ToolTipText = "Save a glTF 2.0 file (ElviDex)";
            glb_save_btn.Click += SaveGltfBtnClick;
            menu.Items.Add(glb_save_btn);
            return ret;
        }

        private void SaveGltfBtnClick(object sender, EventArgs e)
        {
            var fileDialog = new SaveFileDialog()
            {
                Filter = "Binary glTF 2.0 file (ElviDex)|*.glb",
                Title = "Save a glTF 2.0 file (ElviDex)"
            };
        
            fileDialog.ShowDialog();
            string fileName = fileDialog.FileName;
            // A fresh dialog starts with an empty file name, so cancelling returns here before any
            // asset is built.
            if (string.IsNullOrEmpty(fileName))
                return;
        
            // The parameters are read when the button is clicked, so the file reflects the inputs'
            // data at that moment.
            var geom_param = Params.Input[_idx_inp_geometry];
            var mat_param = Params.Input[_idx_inp_material];
            // Get the asset from the derived component.
            IAssetGeometry geom = CreateGltfV2Asset(geom_param, mat_param, out string report);

            // If we have a report, display it here.
            if (!String.IsNullOrEmpty(report))
                RhinoUiUtils.DisplayWarningMessage(report, "glTF 2.0 conversion warnings");

            if (!fileName.EndsWith(".glb")) fileName += ".glb";

            // Save the glTF file to disk.
            try
            {
                // File.Create overwrites an existing file of the same name.
                using (FileStream fs = File.Create(fileName))
                {
                    // The asset stream is rewound because CopyTo copies only from the current
                    // position onward.
                    geom.Stream.Seek(0, SeekOrigin.Begin);
                    geom.Stream.CopyTo(fs);
                }
            }
            catch (Exception err)
            {
                // Write failures become an error message on the component instead of an exception
                // escaping the click handler.
                this.AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Error,
                    $"Error writing to {fileName}: {err.Message}");
            }
        }

        #endregion
    }
}
