/*
 * A hidden, obsolete Grasshopper display component that extends ElviDexDisplayGeometryBase with
 * four list inputs: material index, colour, colour texture URL and bump texture URL. Its
 * SolveInstance reads those inputs only as data trees to check their branch count, and adds a
 * warning for each one that spans more than one branch. It then always hands the solve to the base
 * class. Because the base inputs are registered first, the four extra inputs sit after them.
 */
using System;
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Components;

namespace DalraDor
{
    /// <summary>
    /// The obsolete ElviDex material component.
    /// </summary>
    [Obsolete("Use ElviDexDisplayExternalGeometry together with ElviDexMaterial or the builtin Grasshopper material definition.")]
    public class ElviDexTextureMaterialExternalGeometryComponentObsolete : ElviDexDisplayGeometryBase
    {
        /// <summary>
        /// Indexes of the four extra inputs; they are assigned after the base inputs, so their
        /// values depend on how many inputs the base registers.
        /// </summary>
        private int _idx_inp_material_index;
        private int _idx_inp_color;
        private int _idx_inp_tex_color;
        private int _idx_inp_tex_bump;

        public ElviDexTextureMaterialExternalGeometryComponentObsolete() : base("ElviDexTextureMaterialExternalGeometry",
            "SDTextureMaterialExternal",
            "Display externally defined geometry in ElviDex's viewer.\n\n" +
            "Please make sure to use publicly accessible URLs for your geometry files and texture images. Once images have been accessed for the first time after uploading of your model, they will be cached and the URLs will not be accessed anymore, and can thus safely be deactivated.\n\n" +
            "Change the nickname of this component to create a named output, which can be used in ElviDex's viewer API."
            )
        { }

        /// <summary>
        /// Don't show in the toolbar.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override bool MainInputIsUrl => true;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Base inputs must be registered first, because the indexes below are taken from
            // pManager after them and the base class's input positions must not shift.
            base.RegisterInputParams(pManager);
            // Each extra input is optional and uses list access with a default value.
            _idx_inp_material_index = pManager.AddIntegerParameter("MaterialIndex", "M", "1 – basic mat material, 2 – plastic-looking, 3 – metallic, and 4 – glass. See https://www.elvidex.com/blog/materials for a description of the available materials.", GH_ParamAccess.list, 1);
            pManager[_idx_inp_material_index].Optional = true;

            _idx_inp_color = pManager.AddColourParameter("Color", "C", "Material color", GH_ParamAccess.list, System.Drawing.Color.LightGray);
            pManager[_idx_inp_color].Optional = true;

            _idx_inp_tex_color = pManager.AddTextParameter("Texture color URL", "TC", "URL of color texture to apply to the material", GH_ParamAccess.list, "");
            pManager[_idx_inp_tex_color].Optional = true;

            _idx_inp_tex_bump = pManager.AddTextParameter("Texture bump URL", "TB", "URL of bump texture to apply to the material", GH_ParamAccess.list, "");
            pManager[_idx_inp_tex_bump].Optional = true;
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.sd_import_24x24;

        /// <summary>
        /// The identifier comes from a shared constants class rather than a literal in this file.
        /// </summary>
        public override Guid ComponentGuid => GhOutputStaticComponentIds.ELVIDEX_OBSOLETE_TEXTURE_MATERIAL_EXTERNAL_GEOMETRY_COMPONENT_ID;
        
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // PathCount above 1 means the data arrived on several branches, for example after
            // grafting a list. A flat list or a single value on one branch passes without a
            // warning.
            if (DA.GetDataTree(_idx_inp_material_index, out Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Integer> mat_indices))
            {
                if (mat_indices.PathCount > 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Parameter M (MaterialIndex) does not support tree data. Supply a single material index or a list of indices. List items will be matched to geometry URLs.");
                }
            }
            // The same branch-count check is repeated for each extra input; the retrieved trees
            // are only inspected, not used further here.
            if (DA.GetDataTree(_idx_inp_color, out Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Colour> material_color))
            {
                if (material_color.PathCount > 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Parameter C (Material color) does not support tree data. Supply a single color or a list of colors. List items will be matched to geometry URLs.");
                }
            }
            if (DA.GetDataTree(_idx_inp_tex_color, out Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_String> tex_color_url))
            {
                if (tex_color_url.PathCount > 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Parameter TC (Texture color URL) does not support tree data. Supply a single texture URL or a list of URLs. List items will be matched to geometry URLs.");
                }
            }
            if (DA.GetDataTree(_idx_inp_tex_bump, out Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_String> tex_bump_url))
            {
                if (tex_bump_url.PathCount > 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Parameter TB (Texture bump URL) does not support tree data. Supply a single bump URL or a list of URLs. List items will be matched to geometry URLs.");
                }
            }

            // Runs whether or not any warnings were added, so a warning never stops the base
            // solve.
            base.SolveInstance(DA);
        }
    }
}
