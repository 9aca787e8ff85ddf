/*
 * Base class for Grasshopper display components: it registers no outputs here, previews geometry
 * in Rhino and checks materials for a separate viewer. SolveInstance builds the material list from
 * named inputs, fetching each texture into the temp folder through GetTextureFileLocalFromUrl or
 * GetTextureFileLocalFromBitmap, and posts warnings about surfaces, groups and tree input. The
 * material list is shared state: SolveInstance marks it stale, and whichever of DrawViewportMeshes
 * or DrawViewportWires runs next converts it into Rhino display materials, once. The draw methods
 * and ClippingBox read the input parameters' volatile data directly and pair the i-th branch or
 * URL with the i-th material. Vet turns the runtime messages already posted into a vetting report.
 */
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Grasshopper;
using Grasshopper.GUI.HTML;
using ElviDex.Public.Vetting;
using ElviDex.Public.Material;
using ElviDex.Public.Grasshopper.Material;

namespace DalraDor
{
    /// <summary>
    /// Derived types choose the input layout by overriding MainInputIsUrl; this base handles
    /// solving, previewing, clipping and vetting for both layouts.
    /// </summary>
    public abstract class ElviDexDisplayGeometryBase : GH_Component, ISdVettableComponent
    {
        #region Members, Constructor & Properties
        // Members

        List<IMaterial> _sd_materials = new List<IMaterial>();
        /// <summary>
        /// Rhino display materials built from _sd_materials on the next draw call and read by index
        /// in both draw methods, which rely on it holding at least one entry.
        /// </summary>
        List<DisplayMaterial> _rh_materials = new List<DisplayMaterial>();
        /// <summary>
        /// Set by SolveInstance when _sd_materials is replaced, and cleared by whichever draw
        /// method rebuilds _rh_materials, so the conversion runs once per solution rather than on
        /// every redraw.
        /// </summary>
        bool _rh_materials_tainted = true;
        /// <summary>
        /// When false, texture URLs are not downloaded, bitmaps are not written to disk, and
        /// IsPreviewCapable reports false.
        /// </summary>
        bool DownloadImages;

        // Properties

        private ISdVettingReportTypedFactory ReportFactory { get; set; }

        /// <summary>
        /// Creates coded runtime messages; Vet uses it for the group and summary entries of its
        /// report.
        /// </summary>
        public ISdRuntimeMessageTypedFactory EditorErrorFactory { get; set; }

        /// <summary>
        /// Turns a material into a Rhino DisplayMaterial; only used when _rh_materials is rebuilt.
        /// </summary>
        private ISdToGhMaterialConverter SdToGhMaterialConverter { get; set; }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        // Constructor

        /// <summary>
        /// Initializes a new instance of the ElviDexDisplayGeometryBase class.
        /// </summary>
        public ElviDexDisplayGeometryBase(string name, string nickname, string description)
          : base(name, nickname, description, "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BDisplay")
        {
            // The subcategory passed to the base constructor is Display preceded by nine
            // zero-width space characters, so it shows as Display but compares as a different
            // string. Downloads are off exactly when the container's instance info reports
            // RunningOnEC2. This service and the three resolved below all come from the static
            // SdForGhIocContainer, so it has to be ready before any derived component is
            // constructed.
            DownloadImages = !SdForGhIocContainer.InstanceInfoAwsPublic.RunningOnEC2;
            // Resolved once per component instance and kept for the component's lifetime.
            SdToGhMaterialConverter = SdForGhIocContainer.Container.Resolve<ISdToGhMaterialConverter>();
            EditorErrorFactory = SdForGhIocContainer.Container.Resolve<ISdRuntimeMessageTypedFactory>();
            ReportFactory = SdForGhIocContainer.Container.Resolve<ISdVettingReportTypedFactory>();
        }
        /// <summary>
        /// Input indices filled by RegisterInputParams. _idx_inp_urls is assigned only in the URL
        /// layout and read only there, so in the geometry layout it keeps its default of 0.
        /// </summary>
        int _idx_inp_geometry;
        int _idx_inp_urls;
        /// <summary>
        /// Derived components return true here for the URL layout. The value must stay fixed after
        /// inputs are registered, because the stored indices, the name checks in SolveInstance and
        /// every draw and clipping path branch on it.
        /// </summary>
        protected virtual bool MainInputIsUrl
        {
            get { return false; }
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // URL layout: URL is registered at index 0 and Geometry at index 1. Otherwise Geometry
            // is the only input registered here, at index 0.
            if (MainInputIsUrl)
            {
                _idx_inp_urls = pManager.AddGenericParameter("URL", "U",
                                                "Public URL to a glTF file with geometry to be displayed in the ElviDex Viewer.\n" +
                                                "Optional transformations can be attached to the URL by using the \"Attach Transformations\" component.",
                                                GH_ParamAccess.tree);
                // Both inputs are optional, so leaving them unconnected does not stop the solve.
                pManager[_idx_inp_urls].Optional = true;

                _idx_inp_geometry = pManager.AddGeometryParameter("Geometry", "G",
                                "Optional placeholder geometry for Rhino viewport preview only.\nWill be ignored in ElviDex apps.",
                                GH_ParamAccess.tree);
                pManager[_idx_inp_geometry].Optional = true;
            }
            else
            {
                _idx_inp_geometry = pManager.AddGeometryParameter("Geometry", "G",
                                "The geometry to which this material should be assigned",
                                GH_ParamAccess.tree);
                pManager[_idx_inp_geometry].Optional = true;
            }
        }
        /// <summary>
        /// Nothing to output; the component's effect is its viewport preview and the runtime
        /// messages it posts.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        /// <inheritdoc/>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // RC workaround
            // Check if the inputs have data, and if not, add empty data tree
            foreach (IGH_Param param in Params.Input)
            {
                // The main Geometry input is left alone in the geometry layout, and URL is left
                // alone in every layout. In the URL layout, Geometry is only a placeholder and is
                // padded like any other input.
                if ((param.Name == "Geometry") && !MainInputIsUrl)
                    continue;
                if (param.Name == "URL")
                    continue;
                if (param.VolatileDataCount == 0)
                {
                    // Pads an empty input with one null item at path {0}, index 0. An unconnected
                    // Color input, for example, then reads as a one-branch tree whose only item is
                    // null, instead of having no data at all.
                    param.AddVolatileData(new GH_Path(0), 0, null);
                }
            }

            // Get data
            bool check_transparency_texture_with_solid_material = false;
            // A fresh list each solution, so materials from an earlier run are not kept. Marking
            // the Rhino list stale makes the next draw rebuild it from this list.
            _sd_materials = new List<IMaterial>();
            _rh_materials_tainted = true;
            // First pass: the iterator yields keyed collections of these named inputs' values.
            // Each collection becomes exactly one material, appended in iteration order, and that
            // order later decides which geometry branch or URL gets which material.
            IEnumerable<string> meta_names = new List<string> { "MaterialIndex", "Material", "Color", "Texture color URL", "Texture bump URL", "Texture transparency URL" };
            foreach (var pair in SdForGhIocContainer.GhIterators.ComponentNamedInputDataIterator(this, meta_names, false))
            {
                // The material check below posts version, type and texture messages. It returns
                // true when the material carries any texture, and that result feeds the surface
                // warning further down.
                IMaterial mat = SdForGhIocContainer.GhMaterialFactory.CreateFromGrasshopperParameterKvps(pair);
                if (CheckElviDexMaterial(mat))
                    check_transparency_texture_with_solid_material = true;
                _sd_materials.Add(mat);
            }
            // Second pass: reads the input that carries ready-made material objects. These
            // materials are appended after those from the first pass, so they pair with later
            // branches.
            meta_names = new List<string> { "ElviDexMaterial" };

            foreach (var pair in SdForGhIocContainer.GhIterators.ComponentNamedInputDataIterator(this, meta_names, false))
            {
                // A collection without this key contributes nothing.
                if (pair.ContainsKey("ElviDexMaterial"))
                {
                    var goo = pair["ElviDexMaterial"];
                    // Goo that the factory cannot turn into a material comes back null and is
                    // skipped without a message.
                    var mat = SdForGhIocContainer.GhMaterialFactory.TryCreateFromGrasshopperGoo(goo);
                    if (mat != null)
                    {
                        if (CheckElviDexMaterial(mat))
                            check_transparency_texture_with_solid_material = true;
                        _sd_materials.Add(mat);
                    }
                }
            }

            // If the geometry tree cannot be read, the method returns before the surface, group
            // and tree warnings. The materials gathered above stay in place for drawing.
            if (!DA.GetDataTree(_idx_inp_geometry, out GH_Structure<IGH_GeometricGoo> geo_tree))
                return;

            // Check if transparency textures will not work with surface geometry
            bool check_transparency_texture_with_surface = false;
            bool check_for_groups = false;
            // Scans the non-null items: a Brep or Surface cast sets the surface flag, and a
            // geometry group sets the group flag.
            foreach (IGH_GeometricGoo geo in geo_tree)
            {
                if (geo != null)
                {
                    // Brep is tried first; the Surface cast runs only when the Brep cast fails.
                    if (geo.CastTo(out Brep brep) || geo.CastTo(out Surface surface))
                        check_transparency_texture_with_surface = true;

                    if (geo is GH_GeometryGroup)
                        check_for_groups = true;

                    // Stops early once all three flags are set, because no later item can change
                    // the warnings. The texture flag never changes inside this loop, so without a
                    // textured material the scan always runs to the end.
                    if (check_transparency_texture_with_surface && check_transparency_texture_with_solid_material && check_for_groups)
                        break;
                }
            }
            // Warns only for the combination of a textured material and at least one Brep or
            // Surface item. A mesh-only tree with a textured material, for example, gets no
            // warning.
            if (check_transparency_texture_with_surface && check_transparency_texture_with_solid_material)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Using texture images with surface or brep objects may result in unexpected results in ElviDex's viewer, consider meshing your surfaces and breps");
            }

            if (check_for_groups)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Groups are not supported by the display components. Consider ungrouping them if you wish to include them to the scene.");
            }


            // The tree-shape warnings apply only to the URL layout, where drawing flattens URLs
            // and placeholder geometry into lists. A PathCount above 1 means more than one branch.
            if (MainInputIsUrl)
            {
                // Warn the user about tree in geo
                if (DA.GetDataTree(_idx_inp_geometry, out GH_Structure<IGH_GeometricGoo> geo) && geo.PathCount > 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Parameter G (Geometry) does not support tree data. Tree data will be flattened to a list and assigned to list of materials.");
                }
                if (DA.GetDataTree(_idx_inp_urls, out GH_Structure<IGH_Goo> url) && url.PathCount > 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Parameter U (URL) does not support tree data. Tree data will be flattened to a list and assigned to list of materials.");
                }
            }
        }

        /// <summary>
        /// Posts version, type and per-texture messages for one material. Returns true if it has at
        /// least one of the seven texture kinds checked here: color, metalness, roughness, bump,
        /// normal, transparency or environment. A material with no textures returns false, and only
        /// the version and type checks can post anything for it.
        /// </summary>
        public bool CheckElviDexMaterial(IMaterial mat)
        {
            bool check_transparency_texture_with_solid_material = false;
            if (mat.Version == MaterialVersion.GLTF2)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Consider using a ElviDex material instead of a glTF 2.0 material.");
            // Non-negative types outside 1 to 9999 get a remark. Type 0 or 10000 triggers it, Type
            // 20 does not, and any negative Type skips the check.
            if (mat.Type >= 0)
                if (mat.Type < 1 || mat.Type > 9999)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Material families include: 10 (Basic), 20 (Plastic), 30 (Metal), 40 (Glass). " + Environment.NewLine + "Check out www.vendor.example for more materials.");

            // Every texture block follows the same pattern. A valid URI wins and is downloaded, or
            // reused from the temp cache. Otherwise a valid bitmap is saved to disk, but only
            // while DownloadImages is true. A null result posts an error that names the texture
            // kind.
            if (mat.HasTexture(TextureType.Color))
            {
                string content_type = "";
                var texture = mat.GetTexture(TextureType.Color);

                if (texture.HasValidUri)
                {
                    // An empty string is not a failure. GetTextureFileLocalFromUrl returns one
                    // when downloads are off or the URI is null, so no error is posted in that
                    // case.
                    if (GetTextureFileLocalFromUrl(texture.Uri, out content_type) == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Color texture download failed");
                }
                else if (texture.HasValidBitmap && DownloadImages)
                {
                    if (GetTextureFileLocalFromBitmap(texture.Bitmap, out content_type) == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Color texture saving failed");
                }

                // The flag is set whether or not the download or save succeeded; only the presence
                // of the texture counts.
                check_transparency_texture_with_solid_material = true;
            }
            if (mat.HasTexture(TextureType.Metalness))
            {
                string content_type = "";
                string filename = null;

                var texture = mat.GetTexture(TextureType.Metalness);

                if (texture.HasValidUri)
                {
                    filename = GetTextureFileLocalFromUrl(texture.Uri, out content_type);
                    if (filename == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Metalness texture download failed");
                }
                else if (texture.HasValidBitmap && DownloadImages)
                {
                    filename = GetTextureFileLocalFromBitmap(texture.Bitmap, out content_type);
                    if (filename == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Metalness texture saving failed");
                }

                // filename stays null when the texture has neither a valid URI nor a savable
                // bitmap. It is an empty string when downloads are off, so the no-preview warning
                // still appears for a URI texture that was never downloaded.
                if (filename != null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Material uses a metalness texture for which no preview is available in Rhino's viewport");

                check_transparency_texture_with_solid_material = true;
            }
            if (mat.HasTexture(TextureType.Roughness))
            {
                string content_type = "";
                string filename = null;
                var texture = mat.GetTexture(TextureType.Roughness);

                if (texture.HasValidUri)
                {
                    filename = GetTextureFileLocalFromUrl(texture.Uri, out content_type);
                    if (filename == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Roughness texture download failed");
                }
                else if (texture.HasValidBitmap && DownloadImages)
                {
                    filename = GetTextureFileLocalFromBitmap(texture.Bitmap, out content_type);
                    if (filename == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Roughness texture saving failed");
                }

                // The same no-preview rule as the metalness block: any non-null filename,
                // including an empty one, posts the warning.
                if (filename != null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Material uses a roughness texture for which no preview is available in Rhino's viewport");

                check_transparency_texture_with_solid_material = true;
            }
            if (mat.HasTexture(TextureType.Bump))
            {
                string content_type = "";
                var texture = mat.GetTexture(TextureType.Bump);

                if (texture.HasValidUri)
                {
                    if (GetTextureFileLocalFromUrl(texture.Uri, out content_type) == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Bump texture download failed");
                }
                else if (texture.HasValidBitmap && DownloadImages)
                {
                    if (GetTextureFileLocalFromBitmap(texture.Bitmap, out content_type) == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Bump texture saving failed");
                }

                check_transparency_texture_with_solid_material = true;
            }
            if (mat.HasTexture(TextureType.Normal))
            {
                string content_type = "";
                string filename = null;
                var texture = mat.GetTexture(TextureType.Normal);

                if (texture.HasValidUri)
                {
                    filename = GetTextureFileLocalFromUrl(texture.Uri, out content_type);
                    if (filename == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Normal texture download failed");
                }
                else if (texture.HasValidBitmap && DownloadImages)
                {
                    filename = GetTextureFileLocalFromBitmap(texture.Bitmap, out content_type);
                    if (filename == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Normal texture saving failed");
                }

                if (filename != null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Material uses a normal texture for which no preview is available in Rhino's viewport");

                check_transparency_texture_with_solid_material = true;
            }
            if (mat.HasTexture(TextureType.Transparency))
            {
                string content_type = "";
                var texture = mat.GetTexture(TextureType.Transparency);

                if (texture.HasValidUri)
                {
                    if (GetTextureFileLocalFromUrl(texture.Uri, out content_type) == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Transparency texture download failed");
                }
                else if (texture.HasValidBitmap && DownloadImages)
                {
                    if (GetTextureFileLocalFromBitmap(texture.Bitmap, out content_type) == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Transparency texture saving failed");
                }

                check_transparency_texture_with_solid_material = true;
            }
            if (mat.HasTexture(TextureType.Environment))
            {
                string content_type = "";
                var texture = mat.GetTexture(TextureType.Environment);

                if (texture.HasValidUri)
                {
                    if (GetTextureFileLocalFromUrl(texture.Uri, out content_type) == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Environment texture download failed");
                }
                else if (texture.HasValidBitmap && DownloadImages)
                {
                    if (GetTextureFileLocalFromBitmap(texture.Bitmap, out content_type) == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Environment texture saving failed");
                }

                check_transparency_texture_with_solid_material = true;
            }
            return check_transparency_texture_with_solid_material;
        }

        /// <summary>
        /// Reports no preview capability whenever DownloadImages is false.
        /// </summary>
        public override Boolean IsPreviewCapable
        {
            get
            {
                if (DownloadImages)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Draws shaded previews. Both draw methods begin by rebuilding _rh_materials when
        /// SolveInstance has marked it stale, because the conversion takes the preview args;
        /// whichever method Grasshopper calls first does the work.
        /// </summary>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (_rh_materials_tainted)
            {
                _rh_materials = _sd_materials.Select(mat => SdToGhMaterialConverter.DisplayMaterialFromElviDexMaterial(mat, false, args, this)).ToList();
                // An empty material list is replaced by one default material, so the fallback
                // index _rh_materials.Count - 1 used below is never -1. With no material inputs,
                // for example, every branch draws with the default.
                if (_rh_materials.Count == 0)
                {
                    _rh_materials = new List<DisplayMaterial>();
                    _rh_materials.Add(SdToGhMaterialConverter.DisplayMaterialFromElviDexMaterial(SdForGhIocContainer.GhMaterialFactory.CreateDefault(), false, args, this));
                }
                _rh_materials_tainted = false;
            }


            // URL layout: the inputs are found by name rather than by the stored indices, and the
            // draw returns quietly if either one is missing.
            if (MainInputIsUrl)
            {
                // Get URL input 
                IGH_Param param_geo = null;
                IGH_Param param_urls = null;
                foreach (IGH_Param param in Params.Input)
                {
                    if (param.Name == "Geometry")
                        param_geo = param;
                    if (param.Name == "URL")
                        param_urls = param;
                }
                // Both inputs are needed even though Geometry is optional, because an unconnected
                // parameter still exists in Params.Input.
                if (param_geo == null || param_urls == null)
                    return;

                // Both inputs are flattened to lists that keep nulls, so list positions follow the
                // item order across all branches. The tree structure is discarded here; the
                // SolveInstance warnings describe this.
                var urls = param_urls.VolatileData.AllData(false).ToList();
                var geos = param_geo.VolatileData.AllData(false).ToList();
                // One pass per URL item; the placeholder geometry never drives the count, so
                // surplus geometry items are not drawn.
                for (int i = 0; i < urls.Count; ++i)
                {
                    if (urls[i] != null)
                    {
                        IGH_Goo url_null = urls[i];
                        IGH_Goo geo_null = null;
                        // Placeholder geometry pairs by position and reuses the last item when
                        // there are fewer geometries than URLs. With 3 URLs and 1 geometry, every
                        // URL uses that geometry. With no geometry, geo_null stays null and the
                        // URL text is drawn instead.
                        if (geos != null && geos.Count > 0)
                        {
                            if (i < geos.Count)
                                geo_null = geos[i];
                            else
                                geo_null = geos[geos.Count - 1];
                        }

                        // Items that cannot hand over an underlying object are skipped.
                        if (url_null.CastTo(out object url_extracted))
                        {
                            string url = null;
                            HashSet<Transform> transforms = null;

                            // Try to get name if the input is an InstanceDefinition, otherwise treat it as a string
                            GH_String threader = new GH_String();
                            // A block definition supplies its name as the URL, and its transforms
                            // come from the user dictionary of the matching Rhino object. Any
                            // other value is converted to text, and its transforms come from the
                            // goo's attributes.
                            if (url_extracted is InstanceDefinitionGeometry definition)
                            {
                                url = definition.Name;

                                // Check for transform on definition
                                Rhino.Runtime.CommonObject rh_obj = null;
                                if (SdForGhIocContainer.GhCasting.GetRhRuntimeCommonObjFromGhObject(definition, ref rh_obj))
                                    transforms = new HashSet<Transform>(SdForGhIocContainer.RhTransformUtilities.GetTransformationsFromDictionary(rh_obj.UserDictionary));
                            }
                            else if (threader.CastFrom(url_extracted))
                            {
                                url = threader.Value;
                                SdForGhIocContainer.GhCasting.TryGetTransformFromAttributes(url_null, out transforms);
                            }
                            // Only items whose text passes the http or S3 check are drawn;
                            // anything else is skipped without a message.
                            if (!SdForGhIocContainer.AssetUtilities.CheckURLValidHttp(url) && !SdForGhIocContainer.AssetUtilities.CheckURLValidS3(url))
                                continue;


                            // Get material
                            DisplayMaterial mat;
                            // Material pairing uses the loop index over URLs, which counts the
                            // URLs skipped above, and falls back to the last material. With
                            // materials A and B and three URLs, the URLs get A, B and B.
                            if (i < _rh_materials.Count)
                                mat = _rh_materials[i];
                            else
                                mat = _rh_materials[_rh_materials.Count - 1];
                            // Selection overrides the paired material, so a selected component
                            // draws every preview in Rhino's selected shade.
                            if (Attributes.Selected)
                                mat = args.ShadeMaterial_Selected;

                            GH_PreviewMeshArgs _pmArgs = new GH_PreviewMeshArgs(args.Viewport, args.Display, mat, args.MeshingParameters);

                            // Optional object to draw
                            if (geo_null != null && typeof(IGH_PreviewData).IsAssignableFrom(geo_null.GetType()))
                            {
                                IGH_PreviewData geo_null_data = (IGH_PreviewData)geo_null;

                                // Each transform draws one more copy. With two transforms the
                                // placeholder appears twice, and the untransformed original is not
                                // drawn at all. Every push is paired with a pop, so the next item
                                // starts from the pipeline's earlier model transform.
                                if (transforms != null && transforms.Count > 0)
                                {
                                    foreach (Transform transform in transforms)
                                    {
                                        _pmArgs.Pipeline.PushModelTransform(transform);
                                        geo_null_data.DrawViewportMeshes(_pmArgs);
                                        _pmArgs.Pipeline.PopModelTransform();
                                    }
                                }
                                else
                                {
                                    geo_null_data.DrawViewportMeshes(_pmArgs);
                                }
                            }
                            else
                            {
                                // Draw text if this is not IGH_PreviewData

                                if (transforms != null && transforms.Count > 0)
                                {
                                    foreach (Transform transform in transforms)
                                    {
                                        _pmArgs.Pipeline.PushModelTransform(transform);
                                        _pmArgs.Pipeline.Draw3dText(new Text3d(url), mat.Diffuse);
                                        _pmArgs.Pipeline.PopModelTransform();
                                    }
                                }
                                else
                                {
                                    // Without drawable placeholder geometry, the URL itself is
                                    // drawn as 3D text in the paired material's diffuse colour,
                                    // placed by the transforms when there are any.
                                    _pmArgs.Pipeline.Draw3dText(new Text3d(url), mat.Diffuse);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Geometry layout: only the first input named Geometry is drawn, then the loop
                // breaks.
                foreach (IGH_Param param in Params.Input)
                {
                    if (param.Name == "Geometry")
                    {
                        IGH_Structure theGeoStruct = param.VolatileData;

                        // Applies the parameter's Flatten or Graft setting to its volatile data in
                        // place, so the branch loop below sees the mapped tree. Grafting 4 items,
                        // for example, gives 4 branches, which can pair with up to 4 materials.
                        if (param.DataMapping == GH_DataMapping.Flatten)
                            theGeoStruct.Flatten(null);
                        else if (param.DataMapping == GH_DataMapping.Graft)
                            theGeoStruct.Graft(GH_GraftMode.GraftAll);

                        // Materials pair with branches by branch index, and surplus branches reuse
                        // the last material; all items in one branch share one material.
                        for (int i = 0; i < param.VolatileData.PathCount; i++)
                        {
                            DisplayMaterial mat;
                            if (i < _rh_materials.Count)
                                mat = _rh_materials[i];
                            else
                                mat = _rh_materials[_rh_materials.Count - 1];
                            if (Attributes.Selected)
                                mat = args.ShadeMaterial_Selected;

                            GH_PreviewMeshArgs pmArgs = new GH_PreviewMeshArgs(args.Viewport, args.Display, mat, args.MeshingParameters);

                            // Items that are null or cannot draw previews are skipped silently.
                            foreach (var geo in param.VolatileData.get_Branch(i))
                            {
                                if (geo != null && typeof(IGH_PreviewData).IsAssignableFrom(geo.GetType()))
                                {
                                    HashSet<Transform> transforms = null;
                                    IGH_Goo goo = geo as IGH_Goo;
                                    // Transforms are read from the goo's attributes first. Only
                                    // when that lookup fails, or the item is not goo, are they
                                    // read from the Rhino object's user dictionary.
                                    if (goo == null || !SdForGhIocContainer.GhCasting.TryGetTransformFromAttributes(goo, out transforms))
                                    {
                                        Rhino.Runtime.CommonObject rh_obj = null;
                                        if (SdForGhIocContainer.GhCasting.GetRhRuntimeCommonObjFromGhObject(geo, ref rh_obj))
                                            transforms = new HashSet<Transform>(SdForGhIocContainer.RhTransformUtilities.GetTransformationsFromDictionary(rh_obj.UserDictionary));
                                    }
                                    IGH_PreviewData geo_cast = (IGH_PreviewData)geo;

                                    // As in the URL layout, each transform draws a separate copy,
                                    // with the model transform pushed and popped in pairs.
                                    if (transforms != null && transforms.Count > 0)
                                    {
                                        foreach (Transform transform in transforms)
                                        {
                                            pmArgs.Pipeline.PushModelTransform(transform);
                                            geo_cast.DrawViewportMeshes(pmArgs);
                                            pmArgs.Pipeline.PopModelTransform();
                                        }
                                    }
                                    else
                                    {
                                        geo_cast.DrawViewportMeshes(pmArgs);
                                    }
                                }
                            }
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws wire previews with the same material rebuild, pairing and transform rules as
        /// DrawViewportMeshes, but colours the wires with the paired material's diffuse colour
        /// instead of shading.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (_rh_materials_tainted)
            {
                _rh_materials = _sd_materials.Select(mat => SdToGhMaterialConverter.DisplayMaterialFromElviDexMaterial(mat, false, args, this)).ToList();
                if (_rh_materials.Count == 0)
                {
                    _rh_materials = new List<DisplayMaterial>();
                    _rh_materials.Add(SdToGhMaterialConverter.DisplayMaterialFromElviDexMaterial(SdForGhIocContainer.GhMaterialFactory.CreateDefault(), false, args, this));
                }
                _rh_materials_tainted = false;
            }

            // In the URL layout, no text is drawn here for URLs without placeholder geometry; only
            // drawable placeholders get wires.
            if (MainInputIsUrl)
            {
                // Get URL input 
                IGH_Param param_geo = null;
                IGH_Param param_urls = null;
                foreach (IGH_Param param in Params.Input)
                {
                    if (param.Name == "Geometry")
                        param_geo = param;
                    if (param.Name == "URL")
                        param_urls = param;
                }
                if (param_geo == null || param_urls == null)
                    return;

                var urls = param_urls.VolatileData.AllData(false).ToList();
                var geos = param_geo.VolatileData.AllData(false).ToList();
                for (int i = 0; i < urls.Count; ++i)
                {
                    if (urls[i] != null)
                    {
                        IGH_Goo url_null = urls[i];
                        IGH_Goo geo_null = null;
                        if (geos != null && geos.Count > 0)
                        {
                            if (i < geos.Count)
                                geo_null = geos[i];
                            else
                                geo_null = geos[geos.Count - 1];
                        }

                        // The URL resolution and the http/S3 filter match DrawViewportMeshes, so
                        // both passes draw the same set of items.
                        if (url_null.CastTo(out object url_extracted))
                        {
                            string url = null;
                            HashSet<Transform> transforms = null;

                            // Try to get name if the input is an InstanceDefinition, otherwise treat it as a string
                            GH_String threader = new GH_String();
                            if (url_extracted is InstanceDefinitionGeometry definition)
                            {
                                url = definition.Name;

                                // Check for transform on definition
                                Rhino.Runtime.CommonObject rh_obj = null;
                                if (SdForGhIocContainer.GhCasting.GetRhRuntimeCommonObjFromGhObject(definition, ref rh_obj))
                                    transforms = new HashSet<Transform>(SdForGhIocContainer.RhTransformUtilities.GetTransformationsFromDictionary(rh_obj.UserDictionary));
                            }
                            else if (threader.CastFrom(url_extracted))
                            {
                                url = threader.Value;
                                SdForGhIocContainer.GhCasting.TryGetTransformFromAttributes(url_null, out transforms);
                            }
                            if (!SdForGhIocContainer.AssetUtilities.CheckURLValidHttp(url) && !SdForGhIocContainer.AssetUtilities.CheckURLValidS3(url))
                                continue;


                            // Get material
                            DisplayMaterial mat;
                            if (i < _rh_materials.Count)
                                mat = _rh_materials[i];
                            else
                                mat = _rh_materials[_rh_materials.Count - 1];

                            // Get color
                            Color wireColor = Attributes.Selected ? args.WireColour_Selected : mat.Diffuse;

                            // Selected components use Rhino's selected wire colour; otherwise the
                            // wire takes the diffuse colour of the material paired by index.
                            GH_PreviewWireArgs _pwArgs = new GH_PreviewWireArgs(args.Viewport, args.Display, wireColor, args.DefaultCurveThickness);

                            // Optional object to draw
                            if (geo_null != null && typeof(IGH_PreviewData).IsAssignableFrom(geo_null.GetType()))
                            {
                                IGH_PreviewData geo_null_data = (IGH_PreviewData)geo_null;

                                if (transforms != null && transforms.Count > 0)
                                {
                                    foreach (Transform transform in transforms)
                                    {
                                        _pwArgs.Pipeline.PushModelTransform(transform);
                                        geo_null_data.DrawViewportWires(_pwArgs);
                                        _pwArgs.Pipeline.PopModelTransform();
                                    }
                                }
                                else
                                {
                                    geo_null_data.DrawViewportWires(_pwArgs);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (IGH_Param param in Params.Input)
                {
                    if (param.Name == "Geometry")
                    {
                        // Unlike DrawViewportMeshes, this loop applies no Flatten or Graft of its
                        // own and reads the volatile data as it currently stands.
                        for (int i = 0; i < param.VolatileData.PathCount; i++)
                        {
                            DisplayMaterial mat;
                            if (i < _rh_materials.Count)
                                mat = _rh_materials[i];
                            else
                                mat = _rh_materials[_rh_materials.Count - 1];

                            // Use color coding for wires
                            Color wireColor = Attributes.Selected ? args.WireColour_Selected : mat.Diffuse;

                            // One set of wire args per branch; every item in the branch shares its
                            // colour.
                            GH_PreviewWireArgs wireArgs = new GH_PreviewWireArgs(args.Viewport, args.Display, wireColor, args.DefaultCurveThickness);

                            foreach (var geo in param.VolatileData.get_Branch(i))
                            {
                                if (geo != null && typeof(IGH_PreviewData).IsAssignableFrom(geo.GetType()))
                                {
                                    HashSet<Transform> transforms = null;
                                    IGH_Goo goo = geo as IGH_Goo;
                                    // Same lookup order as the shaded pass: attributes first, then
                                    // the Rhino object's user dictionary.
                                    if (goo == null || !SdForGhIocContainer.GhCasting.TryGetTransformFromAttributes(goo, out transforms))
                                    {
                                        Rhino.Runtime.CommonObject rh_obj = null;
                                        if (SdForGhIocContainer.GhCasting.GetRhRuntimeCommonObjFromGhObject(geo, ref rh_obj))
                                            transforms = new HashSet<Transform>(SdForGhIocContainer.RhTransformUtilities.GetTransformationsFromDictionary(rh_obj.UserDictionary));
                                    }
                                    IGH_PreviewData geo_cast = (IGH_PreviewData)geo;

                                    if (transforms != null && transforms.Count > 0)
                                    {
                                        foreach (Transform transform in transforms)
                                        {
                                            wireArgs.Pipeline.PushModelTransform(transform);
                                            geo_cast.DrawViewportWires(wireArgs);
                                            wireArgs.Pipeline.PopModelTransform();
                                        }
                                    }
                                    else
                                    {
                                        geo_cast.DrawViewportWires(wireArgs);
                                    }
                                }
                            }
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Bounds everything the draw methods can place, including every transformed copy, so Rhino
        /// does not clip the previews. It uses the same input lookup, URL filtering and transform
        /// rules as the draw methods.
        /// </summary>
        public override BoundingBox ClippingBox
        {
            get
            {
                // Starts Unset, and each union grows it from the first valid box. An Unset box is
                // returned when nothing qualifies, for example when no URL passes the filter.
                BoundingBox bb = BoundingBox.Unset;

                if (MainInputIsUrl)
                {
                    // Get URL input 
                    IGH_Param param_geo = null;
                    IGH_Param param_urls = null;
                    foreach (IGH_Param param in Params.Input)
                    {
                        if (param.Name == "Geometry")
                            param_geo = param;
                        if (param.Name == "URL")
                            param_urls = param;
                    }
                    if (param_geo == null || param_urls == null)
                        return bb;

                    var urls = param_urls.VolatileData.AllData(false).ToList();
                    var geos = param_geo.VolatileData.AllData(false).ToList();
                    // The URLs are walked in the same order, with the same geometry fallback as
                    // the draw methods, so every drawn copy is counted.
                    for (int i = 0; i < urls.Count; ++i)
                    {
                        if (urls[i] != null)
                        {
                            IGH_Goo url_null = urls[i];
                            IGH_Goo geo_null = null;
                            if (geos != null && geos.Count > 0)
                            {
                                if (i < geos.Count)
                                    geo_null = geos[i];
                                else
                                    geo_null = geos[geos.Count - 1];
                            }

                            if (url_null.CastTo(out object url_extracted))
                            {
                                string url = null;
                                HashSet<Transform> transforms = null;

                                // Try to get name if the input is an InstanceDefinition, otherwise treat it as a string
                                GH_String threader = new GH_String();
                                if (url_extracted is InstanceDefinitionGeometry definition)
                                {
                                    url = definition.Name;

                                    // Check for transform on definition
                                    Rhino.Runtime.CommonObject rh_obj = null;
                                    if (SdForGhIocContainer.GhCasting.GetRhRuntimeCommonObjFromGhObject(definition, ref rh_obj))
                                        transforms = new HashSet<Transform>(SdForGhIocContainer.RhTransformUtilities.GetTransformationsFromDictionary(rh_obj.UserDictionary));
                                }
                                else if (threader.CastFrom(url_extracted))
                                {
                                    url = threader.Value;
                                    SdForGhIocContainer.GhCasting.TryGetTransformFromAttributes(url_null, out transforms);
                                }
                                if (!SdForGhIocContainer.AssetUtilities.CheckURLValidHttp(url) && !SdForGhIocContainer.AssetUtilities.CheckURLValidS3(url))
                                    continue;

                                // Placeholder geometry must be both geometric and previewable to
                                // contribute its own box; otherwise the box of the URL text is
                                // used instead, which keeps the drawn text inside the clipping
                                // region.
                                if (geo_null is IGH_GeometricGoo geo_cast && geo_null is IGH_PreviewData)
                                {
                                    BoundingBox bb_geo = geo_cast.Boundingbox;

                                    // Each transform adds the placeholder's box moved by that
                                    // transform. A rotated box becomes the smallest axis-aligned
                                    // box around the rotated corners, so it can be larger than the
                                    // original.
                                    if (transforms != null && transforms.Count > 0)
                                    {
                                        foreach (Transform transform in transforms)
                                        {
                                            BoundingBox bb_transformed = bb_geo;
                                            bb_transformed.Transform(transform);
                                            bb.Union(bb_transformed);
                                        }
                                    }
                                    else
                                    {
                                        bb.Union(bb_geo);
                                    }
                                }
                                else
                                {
                                    // Draw text if this is not IGH_PreviewData
                                    // This does not have a clipping box, but we need at least something to see the text in viewport
                                    Text3d text = new Text3d(url);
                                    // The text box is taken from an untransformed Text3d built
                                    // from the same string the mesh pass draws.
                                    BoundingBox bb_text = text.BoundingBox;

                                    if (transforms != null && transforms.Count > 0)
                                    {
                                        foreach (Transform transform in transforms)
                                        {
                                            BoundingBox bb_transformed = bb_text;
                                            bb_transformed.Transform(transform);
                                            bb.Union(bb_transformed);
                                        }
                                    }
                                    else
                                    {
                                        bb.Union(bb_text);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Measures only the first input named Geometry, matching the draw methods.
                    foreach (IGH_Param param in Params.Input)
                    {
                        if (param.Name == "Geometry")
                        {
                            IGH_Structure theGeoStruct = param.VolatileData;

                            // The same in-place Flatten or Graft as DrawViewportMeshes, so
                            // clipping and shading agree on the tree.
                            if (param.DataMapping == GH_DataMapping.Flatten)
                                theGeoStruct.Flatten(null);
                            else if (param.DataMapping == GH_DataMapping.Graft)
                                theGeoStruct.Graft(GH_GraftMode.GraftAll);

                            for (int i = 0; i < param.VolatileData.PathCount; i++)
                            {
                                foreach (var geo in param.VolatileData.get_Branch(i))
                                {
                                    if (geo != null && geo is IGH_GeometricGoo && geo is IGH_PreviewData)
                                    {
                                        HashSet<Transform> transforms = null;
                                        IGH_GeometricGoo geo_goo = geo as IGH_GeometricGoo;
                                        if (geo_goo == null || !SdForGhIocContainer.GhCasting.TryGetTransformFromAttributes(geo_goo, out transforms))
                                        {
                                            Rhino.Runtime.CommonObject rh_obj = null;
                                            if (SdForGhIocContainer.GhCasting.GetRhRuntimeCommonObjFromGhObject(geo, ref rh_obj))
                                                transforms = new HashSet<Transform>(SdForGhIocContainer.RhTransformUtilities.GetTransformationsFromDictionary(rh_obj.UserDictionary));
                                        }
                                        IGH_GeometricGoo geo_cast = (IGH_GeometricGoo)geo;

                                        BoundingBox geo_bb = geo_cast.Boundingbox;
                                        // Falls back to computing the box with an identity
                                        // transform when the cached Boundingbox is invalid.
                                        if (!geo_bb.IsValid)
                                            geo_bb = geo_cast.GetBoundingBox(Transform.Identity);

                                        if (transforms != null && transforms.Count > 0)
                                        {
                                            foreach (Transform transform in transforms)
                                            {
                                                BoundingBox transformed_bb = geo_bb;
                                                transformed_bb.Transform(transform);
                                                bb.Union(transformed_bb);
                                            }
                                        }
                                        else
                                        {
                                            bb.Union(geo_bb);
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    }
                }

                // Unions of transformed copies can make this much larger than the input geometry,
                // for example two copies placed far apart.
                return bb;
            }
        }
        #endregion

        #region Tools
        /// <summary>
        /// A power of two has exactly one set bit, and x &amp; (x - 1) clears that bit to 0. So 256
        /// &amp; 255 is 0 (true), 300 &amp; 299 is 256 (false), and 0 is excluded explicitly.
        /// </summary>
        public bool IsPowerOfTwo(int x)
        {
            return (x != 0) && ((x & (x - 1)) == 0);
        }

        /// <summary>
        /// Opens the file as a bitmap and warns when it is not square or its width is not a power
        /// of two. A 512 by 256 image warns only about squareness; a 300 by 300 image warns only
        /// about the power of two. Returns false after any warning, but the callers here ignore the
        /// result. A file that GDI+ cannot read throws from the Bitmap constructor: that is
        /// swallowed on the cached-file path, and on the download path it reaches the outer catch,
        /// which deletes the file.
        /// </summary>
        public bool CheckImageSize(string localFilename)
        {
            bool ok = true;
            var bm = new System.Drawing.Bitmap(localFilename);
            if (bm.Width != bm.Height)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Image size is not square, it will be scaled.");
                ok = false;
            }
            if (!IsPowerOfTwo(bm.Width))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Image size is not a power of 2, it will be scaled for optimum viewer performance.");
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Resolves a texture URL to a local temp file. Null means failure with an error already
        /// posted; an empty string means nothing was attempted; any other value is the path of an
        /// existing file. content_type receives the header's media type or a guess from the file
        /// name.
        /// </summary>
        public string GetTextureFileLocalFromUrl(Uri uri, out string content_type)
        {
            // Set before any early return, so callers always get a non-null string on the
            // empty-string path.
            content_type = "";

            // Do nothing if we are not allowed to download images or no URI is given
            if (!DownloadImages || uri == null)
                return "";

            // Check if URI start is correct
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                // Only http and https are accepted here, although drawing also accepts S3 URLs.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Not a valid http or https URL");
                return null;
            }

            // Check if we have https URL.
            if (uri.Scheme == Uri.UriSchemeHttp)
            {
                // Plain http continues after the warning.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "We recommend using https URLs");
            }

            // Get filename from URI
            string path = uri.AbsolutePath;
            // Takes the text after the last slash of the path: a path /tex/wood.png gives
            // wood.png, while a path ending in a slash gives an empty name and fails below.
            string filename_relative = path.Substring(path.LastIndexOf("/") + 1);

            // Check if filename is... proper filename
            if (filename_relative.Length <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Not a valid URL (relative path)");
                return null;
            }

            // Parse filename
            char[] invalid_filename_chars = System.IO.Path.GetInvalidFileNameChars();
            // Any character the OS forbids in file names rejects the URL. AbsolutePath keeps
            // percent-escapes, so an encoded space arrives as %20 and passes.
            int first_invalid_char_index = filename_relative.IndexOfAny(invalid_filename_chars);
            if (first_invalid_char_index >= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Not a valid URL (invalid chars in relative path)");
                return null;
            }


            // Create new local filename
            string localFilename = System.IO.Path.GetTempPath() + "ElviDexTexture_" + SdForGhIocContainer.HashingUtilities.CalculateMD5Hash(uri.ToString());
            int pos = filename_relative.LastIndexOf(".");
            if (pos >= 0)
            {
                string extension = filename_relative.Substring(pos + 1);
                if (extension.Length > 0)
                    localFilename += "." + extension;
            }

            // Check content type based on file name before downloading
            // This is only to check if the type is possible and register a guess if no content-type is set in HTTP request
            string content_type_filename_check = SdForGhIocContainer.AssetUtilities.ContentTypeFromFileName(localFilename, "unknown");

            // If file already exists, we do not need to download it again
            if (System.IO.File.Exists(localFilename))
            {
                // A file already in the temp folder is reused without a request. Its content type
                // comes from the name guess alone, and size-check errors such as an unreadable
                // image are swallowed.
                content_type = content_type_filename_check;

                // Check dimensions and warn if they are not correct
                try
                {
                    CheckImageSize(localFilename);
                }
                catch { }

                return localFilename;
            }


            // The client is disposed in the finally block on every exit from the try, including
            // the early returns after a failed content-type check.
            var client = new System.Net.Http.HttpClient();

            try
            {
                string _content_type = null;
                // RunSync blocks the solving thread until the download finishes. A non-success
                // status throws inside the lambda and lands in the catch below, with the status
                // code and reason as the error text.
                SdForGhIocContainer.AsyncHelper.RunSync(async () =>
                {
                    // Identifies requests with a product token that carries the container's
                    // Version.
                    client.DefaultRequestHeaders.UserAgent.Add(new System.Net.Http.Headers.ProductInfoHeaderValue("ElviDex", SdForGhIocContainer.Version));
                    using (var response = await client.GetAsync(uri))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var resultStream = await response.Content.ReadAsStreamAsync();
                            using (System.IO.FileStream fileStream = System.IO.File.Create(localFilename))
                            {
                                // Rewinds the response stream before copying it into the new file;
                                // File.Create truncates the file if it already exists.
                                resultStream.Seek(0, System.IO.SeekOrigin.Begin);
                                resultStream.CopyTo(fileStream);
                            }
                            // Keeps only the media type, so image/png; charset=x becomes
                            // image/png, and the value is null when the header is absent.
                            _content_type = response.Content.Headers.ContentType?.MediaType;
                            return;
                        }
                        else
                        {
                            throw new Exception((string.Format("Texture image download failed, status code {0}: ", response.StatusCode) + response.ReasonPhrase));
                        }
                    }
                });
                content_type = _content_type;

                // Check content type
                if (string.IsNullOrEmpty(content_type) || SdForGhIocContainer.AssetUtilities.IsBinaryContentType(content_type))
                {
                    // A missing type, or one the binary check accepts, is replaced by the guess
                    // from the file name. The warning names the guessed type whenever the guess is
                    // non-empty.
                    content_type = content_type_filename_check;
                    if (!string.IsNullOrEmpty(content_type))
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"No Content-Type was specified, guessing {content_type} from URL.");
                }

                // With neither a header type nor a guess, the downloaded file is deleted so it
                // cannot be picked up later as a cached texture.
                if (string.IsNullOrEmpty(content_type))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No Content-Type was specified, guessing failed.");
                    System.IO.File.Delete(localFilename);
                    return null;
                }

                // Anything not starting with image/ is rejected, and its downloaded file is
                // deleted.
                if (!content_type.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unsupported Content-Type: " + content_type);
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Use image/jpeg, image/png, image/bmp, image/gif, or image/svg+xml instead");
                    System.IO.File.Delete(localFilename);
                    return null;
                }
                else
                {
                    // Image types are matched by suffix. image/jpeg, image/png, image/gif,
                    // image/bmp and image/svg+xml pass, while image/webp or image/jpg fail and
                    // delete the file.
                    if (!content_type.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase)
                        && !content_type.EndsWith("png", StringComparison.OrdinalIgnoreCase)
                        && !content_type.EndsWith("gif", StringComparison.OrdinalIgnoreCase)
                        && !content_type.EndsWith("bmp", StringComparison.OrdinalIgnoreCase)
                        && !content_type.EndsWith("svg+xml", StringComparison.OrdinalIgnoreCase)
                        )
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unsupported Content-Type: " + content_type);
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Use image/jpeg, image/png, image/bmp, image/gif, or image/svg+xml instead");
                        System.IO.File.Delete(localFilename);
                        return null;
                    }
                }

                // Check dimensions and warn if they are not correct
                if (!content_type.EndsWith("svg+xml", StringComparison.OrdinalIgnoreCase))
                    CheckImageSize(localFilename);
            }
            catch (Exception e)
            {
                // Any failure in the download or the checks posts the exception message and
                // removes the possibly partial file, so a broken download is not reused as a
                // cached file next time.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
                if (System.IO.File.Exists(localFilename))
                    System.IO.File.Delete(localFilename);
                return null;
            }
            finally
            {
                if (client != null)
                    ((IDisposable)client).Dispose();
            }

            // Reached only after a successful download and all checks. SVG files skip the size
            // check because a GDI+ bitmap cannot open them.
            return localFilename;
        }

        /// <summary>
        /// Writes a bitmap to a PNG in the temp folder and returns its path, or returns null after
        /// posting an error. The name uses the bitmap object's hash code, so saving the same object
        /// twice rewrites the same file; content_type is always image/png.
        /// </summary>
        public string GetTextureFileLocalFromBitmap(System.Drawing.Bitmap bitmap, out string content_type)
        {
            // Write image to temp file and return path
            content_type = "image/png";

            // Create new local filename
            string localFilename = System.IO.Path.GetTempPath() + "ElviDexTexture_" + bitmap.GetHashCode().ToString() + ".png";

            // Save
            try
            {
                // Save is the only step inside the try; an error while building the path is not
                // caught here.
                bitmap.Save(localFilename, System.Drawing.Imaging.ImageFormat.Png);
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Saving of texture image failed: " + e.Message);
                // On failure content_type is still image/png, so callers must test the returned
                // path rather than the type.
                return null;
            }

            return localFilename;
        }
        #endregion

        #region Vetting
        /// <inheritdoc/>
        public ISdVettingReport Vet()
        {
            // Builds a report from the geometry groups in the main input and from the messages
            // already posted by the last solution.
            List<ISdRuntimeMessage> messages = new List<ISdRuntimeMessage>();

            // Uses the stored geometry index, which is 0 in the geometry layout and 1 in the URL
            // layout.
            IGH_Param param_vet = Params.Input[_idx_inp_geometry];
            // Collects input data first, so groups are found from the parameter's current sources.
            param_vet.CollectData();
            // AllData(true) skips nulls, so empty slots never produce report entries.
            IGH_Goo[] goos = param_vet.VolatileData.AllData(true).ToArray();
            foreach(IGH_Goo goo in goos)
            {
                if(goo is GH_GeometryGroup)
                {
                    ISdRuntimeMessage grp_out = EditorErrorFactory.CreateSdRuntimeMessage(SdRuntimeMessageCodes.GROUPS_UNSUPPORTED, string.Empty, "", "");
                    // The warning is posted through the canvas's BeginInvoke, so it is added on
                    // the UI thread later while this method carries on; the report entry is added
                    // straight away.
                    Grasshopper.Instances.ActiveCanvas.BeginInvoke(new Action(() =>
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, grp_out.Message);
                    }));
                    messages.Add(grp_out);
                }
            }

            // These counts reflect the messages present now, so a group warning queued just above
            // may not be included yet.
            int num_warnings = RuntimeMessages(GH_RuntimeMessageLevel.Warning).Count;
            int num_errors = RuntimeMessages(GH_RuntimeMessageLevel.Error).Count;

            // Only one summary entry per level is added, whatever the count: five warnings still
            // produce a single warnings entry.
            if (num_warnings > 0)
                messages.Add(EditorErrorFactory.CreateSdRuntimeMessage(SdRuntimeMessageCodes.DISPLAY_COMPONENT_WARNINGS, string.Empty, "", ""));
            if (num_errors > 0)
                messages.Add(EditorErrorFactory.CreateSdRuntimeMessage(SdRuntimeMessageCodes.DISPLAY_COMPONENT_ERRORS, string.Empty, "", ""));

            // An empty message list is still passed on, so a component with no problems still gets
            // a report.
            return ReportFactory.CreateVettingReport(messages);
        }

        #endregion

        #region Additional Context Menu Items

        /// <inheritdoc/>
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);

            // Opens the documentation page through the shell, so the system's default handler for
            // web links opens it.
            Menu_AppendItem(menu, "ElviDex Documentation", (object sender, EventArgs e) =>
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                {
                    FileName = "https://help.vendor.example/doc/external-display",
                    UseShellExecute = true
                });
            });
        }

        #endregion
    }
}
