/*
 * A hidden, obsolete Grasshopper component that adds a material input and three texture URL inputs
 * to the inherited display-geometry component, whose main input is flagged as URLs.
 * RegisterInputParams appends its four optional list inputs after the base inputs and records
 * their indices. SolveInstance needs those indices, so registration must run first. It reads each
 * extra input as a data tree only to check how many branches arrived, then hands off to the base
 * SolveInstance.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DalraDor
{
    /// <summary>
    /// Component for the custom material display of external geometry. Thsi is the previous approach and is deprecated.
    /// </summary>
    [Obsolete("Use ElviDexDisplayExternalGeometry together with ElviDexMaterial or the builtin Grasshopper material definition.")]
    public class ElviDexCustomMaterialExternalGeometryComponentObsolete
            : ElviDexDisplayGeometryBase
    {
        public ElviDexCustomMaterialExternalGeometryComponentObsolete()
          : base("ElviDexCustomMaterialExternalGeometry", "SDCustomMaterialExternal",
                "Display externally defined geometry in ElviDex's viewer.\n\nPlease make sure to use publicly accessible URLs for your geometry files and texture images. Once images have been accessed for the first time after uploading of your model, they will be cached and the URLs will not be accessed anymore, and can thus safely be deactivated.\n\nChange the nickname of this component to create a named output, which can be used in ElviDex's viewer API.")
        {
        }

        /// <summary>
        /// Hidden exposure keeps the component out of the toolbar ribbon, so it is not offered for
        /// new use.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.hidden;
            }
        }

        /// <summary>
        /// Returning true flags the inherited main input as URL input, in line with geometry
        /// defined outside the document.
        /// </summary>
        protected override bool MainInputIsUrl
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// These indices are assigned during registration rather than fixed, because they follow
        /// however many inputs the base class registers first.
        /// </summary>
        int _idx_inp_material;
        int _idx_inp_tex_color;
        int _idx_inp_tex_bump;
        int _idx_inp_tex_transparency;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The base inputs are registered first, so the four inputs below take the next indices
            // in order.
            base.RegisterInputParams(pManager);

            // Generic parameter, so any item type is accepted and no type check happens here.
            _idx_inp_material = pManager.AddGenericParameter("Material", "M", "Define a material for the external geometry using the \"Create Material\" component", GH_ParamAccess.list);
            pManager[_idx_inp_material].Optional = true;

            // Each texture input has an empty string as its default value and is also marked
            // optional.
            _idx_inp_tex_color = pManager.AddTextParameter("Texture color URL", "TC", "URL of color texture image to apply to the external geometry", GH_ParamAccess.list, "");
            pManager[_idx_inp_tex_color].Optional = true;

            _idx_inp_tex_bump = pManager.AddTextParameter("Texture bump URL", "TB", "URL of bump texture image to apply to the external geometry", GH_ParamAccess.list, "");
            pManager[_idx_inp_tex_bump].Optional = true;

            _idx_inp_tex_transparency = pManager.AddTextParameter("Texture transparency URL", "TT", "URL of transparency texture image to apply to the external geometry", GH_ParamAccess.list, "");
            pManager[_idx_inp_tex_transparency].Optional = true;
        }

        protected override Bitmap Icon
        {
            get { return DalraDor.Properties.Resources.sd_import_24x24; }
        }

        /// <summary>
        /// The Guid comes from a shared ID table and must stay unchanged so that saved definitions
        /// can find this component again.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return ElviDex.Public.Grasshopper.Components.GhOutputStaticComponentIds.ELVIDEX_OBSOLETE_CUSTOM_MATERIAL_EXTERNAL_GEOMETRY_COMPONENT_ID; }
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The tree is read only to count branches; nothing here passes the items on.
            Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.IGH_Goo> materials;
            // A plain list arrives as one branch and passes silently. Two or more branches, for
            // example grafted input, raise a remark, and solving still continues.
            if (DA.GetDataTree(_idx_inp_material, out materials) && materials.PathCount > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Parameter M (Material) does not support tree data. Supply a single material or a list of materials. List items will be matched to geometry URLs.");
            }

            Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_String> textureColorUrls;
            if (DA.GetDataTree(_idx_inp_tex_color, out textureColorUrls) && textureColorUrls.PathCount > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Parameter TC (Texture color URL) does not support tree data. Supply a single texture URL or a list of URLs. List items will be matched to geometry URLs.");
            }

            Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_String> textureBumpUrls;
            if (DA.GetDataTree(_idx_inp_tex_bump, out textureBumpUrls) && textureBumpUrls.PathCount > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Parameter TB (Texture bump URL) does not support tree data. Supply a single bump URL or a list of URLs. List items will be matched to geometry URLs.");
            }

            Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_String> textureTransparencyUrls;
            if (DA.GetDataTree(_idx_inp_tex_transparency, out textureTransparencyUrls) && textureTransparencyUrls.PathCount > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Parameter TT (Texture transparency URL) does not support tree data. Supply a single transparency URL or a list of URLs. List items will be matched to geometry URLs.");
            }

            // The base solve always runs, whether or not any remark was added above.
            base.SolveInstance(DA);
        }
    }
}
