/*
 * A Grasshopper component, shown in the toolbar as the legacy material, that collects eleven
 * optional material inputs into a dictionary keyed by parameter name. It adds a "Name" entry taken
 * from the component's nickname or instance GUID, and passes the dictionary to
 * GhMaterialFactory.CreateFromGrasshopperParameterKvps. The numeric inputs have no defaults, so
 * their keys exist only when connected, while Color and Flat shading always carry a value. Texture
 * inputs are generic, so URLs and bitmaps arrive unconverted. No messages from the factory are
 * reported here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Parameters;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using DalraDor.Properties;
using ElviDex.Public.Material;
using Grasshopper.Kernel.Types;
using static ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor
{
    public class ElviDexMaterialComponent : GH_Component
    {
        /// <summary>
        /// Slot indexes assigned in registration order, which matches the position loop in
        /// SolveInstance.
        /// </summary>
        private int _idx_inp_color;
        private int _idx_inp_colorMap;
        private int _idx_inp_metalness;
        private int _idx_inp_metalnessMap;
        private int _idx_inp_roughness;
        private int _idx_inp_roughnessMap;
        private int _idx_inp_opacity;
        private int _idx_inp_opacityMap;
        private int _idx_inp_normalMap;
        private int _idx_inp_bumpMap;
        private int _idx_inp_flatShading;
        /// <summary>
        /// Default nickname from the base constructor, compared in SolveInstance to detect a user
        /// rename.
        /// </summary>
        private readonly string DefaultNickName;

        public ElviDexMaterialComponent()
          : base("\u200BLegacy Material",
              "SDMaterial",
              "Define material properties for displaying geometry in the ElviDex viewer.\n\nPlease make sure to use publicly accessible URLs for your texture images. Once images have been accessed for the first time after uploading of your model, they will be cached and the URLs will not be accessed anymore, and can thus safely be deactivated.",
              "ElviDex",
              "​​​​​​​​​Display")
        {
            DefaultNickName = base.NickName;
        }

        public override bool IsPreviewCapable => false;


        /// <summary>
        /// Places the component in the fourth toolbar section, after the glTF and preset
        /// components.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idx_inp_color = pManager.AddColourParameter("Color", "C", "Material color", GH_ParamAccess.item, System.Drawing.Color.White);
            pManager[_idx_inp_color].Optional = true;

            // A generic parameter accepts either a URL string or a bitmap; this component does no
            // type check, so the goo is stored as received after unwrapping.
            _idx_inp_colorMap = pManager.AddGenericParameter("Color map", "CM", "URL of color texture map or a Grasshopper Bitmap object. \nThe object color is also affected by the Color parameter (White doesn’t affect the Color Map).", GH_ParamAccess.item);
            pManager[_idx_inp_colorMap].Optional = true;

            // No default value, so an unconnected Metalness leaves no key at all rather than a
            // zero.
            _idx_inp_metalness = pManager.AddNumberParameter("Metalness", "M", "Defines how much the material appears like metal.\nAccepts values from 0 (no metal) to 1 (metal).", GH_ParamAccess.item);
            pManager[_idx_inp_metalness].Optional = true;

            _idx_inp_metalnessMap = pManager.AddGenericParameter("Metalness map", "MM", "URL or Grasshopper Bitmap object containing a metalness map. \nThe texture is multiplied by the Metalness input.", GH_ParamAccess.item);
            pManager[_idx_inp_metalnessMap].Optional = true;

            _idx_inp_roughness = pManager.AddNumberParameter("Roughness", "R", "Defines how rough the material appears.\nAccepts values from 0 (smooth) to 1 (rough).", GH_ParamAccess.item);
            pManager[_idx_inp_roughness].Optional = true;

            _idx_inp_roughnessMap = pManager.AddGenericParameter("Roughness map", "RM", "URL or Grasshopper Bitmap object containing a roughness map. \nThe texture is multiplied by the Roughness input.", GH_ParamAccess.item);
            pManager[_idx_inp_roughnessMap].Optional = true;

            _idx_inp_opacity = pManager.AddNumberParameter("Opacity", "O", "Defines how transparent the material is. \nAccepts values from 0 (fully transparent) to 1 (fully opaque).", GH_ParamAccess.item);
            pManager[_idx_inp_opacity].Optional = true;

            _idx_inp_opacityMap = pManager.AddGenericParameter("Opacity map", "OM", "URL or Grasshopper Bitmap containing an opacity map (or alpha map). \nThis map is a grayscale texture that defines the transparency throughout the object (black: fully transparent, white: fully opaque).", GH_ParamAccess.item);
            pManager[_idx_inp_opacityMap].Optional = true;

            _idx_inp_normalMap = pManager.AddGenericParameter("Normal map", "NM", "URL of color normal map. RGB values of this map affect the surface normals of pixel fragments.\nSuperior to bump map. The bump map will be discarded if a normal map is defined.", GH_ParamAccess.item);
            pManager[_idx_inp_normalMap].Optional = true;

            _idx_inp_bumpMap = pManager.AddGenericParameter("Bump map", "BM", "URL or Grasshopper Bitmap of a greyscale bump map. The bump map defines a perceived depth in relation to the light. " +
                "This input is overrideen by the Normal Map when it is defined.", GH_ParamAccess.item);
            pManager[_idx_inp_bumpMap].Optional = true;

            _idx_inp_flatShading = pManager.AddBooleanParameter("Flat shading", "F", "Activate flat shading", GH_ParamAccess.item, false);
            pManager[_idx_inp_flatShading].Optional = true;

        }

        int _idx_outp_material;

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Declared with list access, but SolveInstance sets a single MaterialGoo per solve.
            _idx_outp_material = pManager.AddParameter(new MaterialParam(), "Material", "M", "ElviDexMaterial, connect this to a ElviDexDisplayGeometry or ElviDexDisplayExternalGeometry component.", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // COLLECT DATA 
            var mat_properties = new Dictionary<string, IGH_Goo>();
            // Only inputs for which GetData succeeds are added, keyed by their registered names;
            // those names must stay unique or Add throws.
            for (var i = 0; i < Params.Input.Count; i++)
            {
                var param = Params.Input[i];
                IGH_Goo goo = null;
                if (DA.GetData(i, ref goo))
                {
                    mat_properties.Add(param.Name, GhCasting.UnwrapNewtonsoftJsonObjects(goo));
                }
            }

            // Set name to nickname for unity
            string materialname = (!string.IsNullOrEmpty(base.NickName) && base.NickName != DefaultNickName
                ? base.NickName
                : null);
            // An empty or unchanged nickname falls back to the instance GUID string. For example,
            // the default "SDMaterial" gives the GUID, and a rename to "Glass" gives "Glass".
            materialname = (string.IsNullOrEmpty(materialname)
                ? base.InstanceGuid.ToString()
                : materialname);
            // No input is named "Name" and materialname is never null by now, so this branch
            // always adds the entry.
            if (materialname != null && !mat_properties.ContainsKey("Name"))
            {
                mat_properties.Add("Name", new GH_String(materialname));
            }

            // CREATE ElviDexMaterial
            var sMat = GhMaterialFactory.CreateFromGrasshopperParameterKvps(mat_properties);

            // SET DATA 
            DA.SetData(_idx_outp_material, new MaterialGoo(sMat));
        }

        protected override System.Drawing.Bitmap Icon => Resources.ElviDexMaterial_24;

        /// <summary>
        /// A fixed GUID that ties saved Grasshopper definitions to this class.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("6bd71882-752d-4615-ae17-d5b0e0100e78"); }
        }
    }
}
