/*
 * Builds a material from loosely typed inputs. Each input that delivers data is put into a
 * dictionary keyed by its parameter Name, and the dictionary is handed to the material factory
 * exposed by SdForGhIocContainer. Because the lookup is by name, the Name strings given to the Add
 * calls form the contract with the factory: renaming one changes the key the factory receives. The
 * class carries the Obsolete attribute and hidden exposure, yet it still solves normally when
 * present.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using ElviDex.Public.Grasshopper.Components;
using ElviDex.Public.Material;

using DalraDor.Properties;

using RH = Rhino.Geometry;

namespace DalraDor
{
    [Obsolete("This component is obsolete. Please create a new SDMaterial component from the ElviDex tab.", false)]
    public class OBSOLETE_20210119_ElviDexMaterialComponent : GH_Component
    {
        /// <summary>
        /// The input indices are recorded at registration, but SolveInstance walks the inputs by
        /// position and does not read these fields.
        /// </summary>
        int _idx_inp_color;
        int _idx_inp_texture;
        int _idx_inp_metalness;
        int _idx_inp_roughness;
        int _idx_inp_bumpmap;
        int _idx_inp_normalmap;
        int _idx_inp_opacity;

        int _idx_inp_flatshade;

        int _idx_outp_material;
        
        public OBSOLETE_20210119_ElviDexMaterialComponent()
            : base("\u200BLegacy Material", "SDMaterial", "Define material properties for displaying geometry in the ElviDex viewer.\n\nPlease make sure to use publicly accessible URLs for your texture images. Once images have been accessed for the first time after uploading of your model, they will be cached and the URLs will not be accessed anymore, and can thus safely be deactivated.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BDisplay")
        {
        }

        public override bool IsPreviewCapable
        {
            get { return false; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Color defaults to white and flat shading to false, so both always reach the
            // dictionary, even when unconnected; optional inputs without defaults are left out
            // when empty.
            _idx_inp_color = pManager.AddColourParameter("Color", "C", "Material color", GH_ParamAccess.item, System.Drawing.Color.White);
            pManager[_idx_inp_color].Optional = true;
            _idx_inp_texture = pManager.AddGenericParameter("Texture", "T", "URL of color texture map, or ElviDexBitmap object. The object's color is also affected by the parameter Color (white has no effect).", GH_ParamAccess.item);
            pManager[_idx_inp_texture].Optional = true;
            // Generic parameters accept either a number or a texture reference, and the factory is
            // left to tell them apart.
            _idx_inp_metalness = pManager.AddGenericParameter("Metalness", "M", "Defines how much the material appears like metal.\nAccepts values from 0 (no metal) to 1 (metal).\nAn URL for a metalness map can be supplied alternatively.", GH_ParamAccess.item);
            pManager[_idx_inp_metalness].Optional = true;
            _idx_inp_roughness = pManager.AddGenericParameter("Roughness", "R", "Defines how rough the material appears.\nAccepts values from 0 (smooth) to 1 (rough).\nAn URL for a roughness map can be supplied alternatively.", GH_ParamAccess.item);
            pManager[_idx_inp_roughness].Optional = true;
            _idx_inp_bumpmap = pManager.AddGenericParameter("Bump map", "B", "URL of greyscale bump map, defines the depth that is perceived in relation to the light.", GH_ParamAccess.item);
            pManager[_idx_inp_bumpmap].Optional = true;
            _idx_inp_normalmap = pManager.AddGenericParameter("Normal map", "N", "URL of color normal map. RGB values of this map affect the surface normals of pixel fragments.\nSuperior to bump map. The bump map will be discarded if a normal map is defined.", GH_ParamAccess.item);
            pManager[_idx_inp_normalmap].Optional = true;
            _idx_inp_opacity = pManager.AddGenericParameter("Opacity", "O", "Indicates how transparent a material is.\nAccepts values from 0 (fully transparent) to 1 (fully opaque).\nAn URL for a alpha map can be supplied alternatively.\nThe alpha map is a greyscale texture that controls the opacity across the surface (black: fully transparent; white: fully opaque).", GH_ParamAccess.item);
            pManager[_idx_inp_opacity].Optional = true;
            _idx_inp_flatshade = pManager.AddBooleanParameter("Flat shading", "F", "Activate flat shading", GH_ParamAccess.item, false);
            pManager[_idx_inp_flatshade].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            _idx_outp_material = pManager.AddGenericParameter("Material", "M", "ElviDexMaterial, connect this to a ElviDexDisplayGeometry or ElviDexDisplayExternalGeometry component.", GH_ParamAccess.list);
        }
        /// <summary>
        /// Collects the inputs by position and leaves all interpretation of the values to the
        /// factory.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // get input
#pragma warning disable 0618

            Dictionary<string, IGH_Goo> param_name_to_goo_dict = new Dictionary<string, IGH_Goo>();
            // The index i is both the position in Params.Input and the index passed to GetData, so
            // the name and the value come from the same parameter.
            for (int i = 0; i < Params.Input.Count; i++)
            {
                IGH_Param param = Params.Input[i];
                IGH_Goo goo_input = null;
                bool success = DA.GetData<IGH_Goo>(i, ref goo_input);
                // Failed reads, such as an empty optional input with no default, are skipped, so
                // the factory only sees keys that carry data; Dictionary.Add would throw if two
                // inputs shared a Name.
                if (success)
                    param_name_to_goo_dict.Add(param.Name, goo_input);
            }

            // The factory turns the name-to-goo pairs into an IMaterial, which goes straight to
            // the Material output.
            IMaterial kvp = SdForGhIocContainer.GhMaterialFactory.CreateFromGrasshopperParameterKvps(param_name_to_goo_dict);

            DA.SetData(_idx_outp_material, kvp);
#pragma warning restore 0618
        }
        protected override Bitmap Icon
        {
            get
            {
                return (Bitmap)(Resources.sd_material_ext_24x24);
            }
        }
        public override Guid ComponentGuid
        {
            // Grasshopper uses this GUID to match saved instances to this class, so it must not
            // change.
            get { return new Guid("01494f3c-56b5-4d4e-b8b4-14c2b8ccca11"); }
        }
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.hidden; // display this obsolete component only when it exists, in order to support old legacy files
            }
        }
    }
}
