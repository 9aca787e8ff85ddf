/*
 * Splits one material from the input into legacy-style outputs: color, metalness, roughness,
 * opacity, flat shading, and up to six texture maps. SolveInstance follows the same steps as the
 * glTF explode component. It reads the material and null-checks it, warns when the version is
 * GLTF2, sets each map output only when that texture exists, and then writes the scalar values.
 * Opacity is not stored on the material; it is derived as one minus its transparency. The
 * registration methods fill the index fields, and SolveInstance uses them afterwards to address
 * the outputs.
 */
using System;

using Grasshopper.Kernel;

using Rhino.Geometry;
using System.Drawing;
using DalraDor.Properties;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Components;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Material;

namespace DalraDor
{
    public class ElviDexExplodeMaterialComponent : GH_Component
    {
        /// <summary>
        /// Set by RegisterInputParams; like the output indices below, it holds the position the
        /// parameter manager assigned at registration.
        /// </summary>
        int _idx_inp_material;
        int _idx_outp_color;
        int _idx_outp_colorMap;
        int _idx_outp_metalness;
        int _idx_outp_metalnessMap;
        int _idx_outp_roughness;
        int _idx_outp_roughnessMap;
        int _idx_outp_opacity;
        int _idx_outp_opacityMap;
        int _idx_outp_normalMap;
        int _idx_outp_bumpMap;
        int _idx_outp_flatShading;

        /// <summary>
        /// Uses the same category and subcategory strings as the glTF explode component, so both
        /// appear side by side under Display.
        /// </summary>
        public ElviDexExplodeMaterialComponent()
            : base("Explode Legacy Material", "ExSDMaterial", "Extract the properties of a ElviDex Material.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BDisplay")
        {
        }

        public override bool IsPreviewCapable
        {
            get { return false; }
        }

        /// <summary>
        /// Tertiary exposure places this component in a later section of the subcategory than the
        /// primary glTF explode component.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.tertiary;
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Item access: SolveInstance runs once for each incoming material.
            _idx_inp_material = pManager.AddParameter(new MaterialParam(), "Material", "M", "A ElviDex PBR Material.", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            _idx_outp_color = pManager.AddColourParameter("Color", "C", "Material color", GH_ParamAccess.item);
            pManager[_idx_outp_color].Optional = true;
            // The multiplication and override rules in these descriptions describe how the viewer
            // uses each value; this component only reports the values and applies none of those
            // rules.
            _idx_outp_colorMap = pManager.AddGenericParameter("Color map", "CM", "URL of color texture map or a Grasshopper Bitmap object. " +
                "\nThe object color is also affected by the Color parameter (White doesn’t affect the Color Map).", GH_ParamAccess.item);
            pManager[_idx_outp_colorMap].Optional = true;
            _idx_outp_metalness = pManager.AddNumberParameter("Metalness", "M", "Defines how much the material appears like metal." +
                "\nAccepts values from 0 (no metal) to 1 (metal).", GH_ParamAccess.item);
            pManager[_idx_outp_metalness].Optional = true;
            _idx_outp_metalnessMap = pManager.AddGenericParameter("Metalness map", "MM", "URL or Grasshopper Bitmap object containing a metalness map. " +
                "\nThe texture is multiplied by the Metalness input.", GH_ParamAccess.item);
            pManager[_idx_outp_metalnessMap].Optional = true;
            _idx_outp_roughness = pManager.AddNumberParameter("Roughness", "R", "Defines how rough a material looks. " +
                "\nAccepts values from 0 (smooth) to 1 (rough).", GH_ParamAccess.item);
            pManager[_idx_outp_roughness].Optional = true;
            _idx_outp_roughnessMap = pManager.AddGenericParameter("Roughness map", "RM", "URL or Grasshopper Bitmap object containing a roughness map. " +
                "\nThe texture is multiplied by the Roughness input.", GH_ParamAccess.item);
            pManager[_idx_outp_roughnessMap].Optional = true;
            _idx_outp_opacity = pManager.AddNumberParameter("Opacity", "O", "Defines how transparent the material is. " +
                "\nAccepts values from 0 (fully transparent) to 1 (fully opaque).", GH_ParamAccess.item);
            pManager[_idx_outp_opacity].Optional = true;
            _idx_outp_opacityMap = pManager.AddGenericParameter("Opacity map", "OM", "URL or Grasshopper Bitmap containing an opacity map (or alpha map). " +
                "\nThis map is a grayscale texture that defines the transparency throughout the object (black: fully transparent, white: fully opaque).", GH_ParamAccess.item);
            pManager[_idx_outp_opacityMap].Optional = true;
            _idx_outp_normalMap = pManager.AddGenericParameter("Normal map", "NM", "URL or Grasshopper Bitmap of an RGB normal map. " +
                "\nThis map affects the computed normals of each pixel fragment. " +
                "\nSuperior to the bump map. " +
                "\nThe bump map will be discarded if a normal map is defined.", GH_ParamAccess.item);
            pManager[_idx_outp_normalMap].Optional = true;
            _idx_outp_bumpMap = pManager.AddGenericParameter("Bump map", "BM", "URL or Grasshopper Bitmap of a greyscale bump map. " +
                "\nThe bump map defines a perceived depth in relation to the light. " +
                "\nThis input is overrideen by the Normal Map when it is defined.", GH_ParamAccess.item);
            pManager[_idx_outp_bumpMap].Optional = true;
            _idx_outp_flatShading = pManager.AddBooleanParameter("Flat shading", "F", "Activate flat shading", GH_ParamAccess.item);
            pManager[_idx_outp_flatShading].Optional = true;
        }
        /// <summary>
        /// Validates the input, then fills the outputs. Texture outputs are conditional, and scalar
        /// outputs are always written.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            MaterialGoo goo = null;
            // Fails both when GetData cannot supply a MaterialGoo and when the goo itself is null.
            if(!DA.GetData(_idx_inp_material, ref goo) || goo == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a ElviDex material");
                return;
            }

            IMaterial material = goo.Value;
            // A non-null goo can still wrap a null material, which gets the same error.
            if (material == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a ElviDex material");
                return;
            }

            // The reverse of the glTF explode component's check: a glTF2 material warns here
            // because its name, emissive, alpha mode, alpha cutoff and double-sided values have no
            // output on this component.
            if (material.Version == MaterialVersion.GLTF2)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some properties might be lost. Consider using the Explode glTF 2.0 Material component instead.");
            }

            // The base color texture is reported through Color map; each map output stays unset
            // when its texture is absent.
            if(material.HasTexture(TextureType.BaseColor))
            {
                DA.SetData(_idx_outp_colorMap, material.GetTexture(TextureType.BaseColor).GetUriOrBitmap());
            }
            if (material.HasTexture(TextureType.Metalness))
            {
                DA.SetData(_idx_outp_metalnessMap, material.GetTexture(TextureType.Metalness).GetUriOrBitmap());
            }
            if (material.HasTexture(TextureType.Roughness))
            {
                DA.SetData(_idx_outp_roughnessMap, material.GetTexture(TextureType.Roughness).GetUriOrBitmap());
            }
            // The AlphaMap texture is reported through the opacity map output.
            if (material.HasTexture(TextureType.AlphaMap))
            {
                DA.SetData(_idx_outp_opacityMap, material.GetTexture(TextureType.AlphaMap).GetUriOrBitmap());
            }
            if (material.HasTexture(TextureType.Normal))
            {
                DA.SetData(_idx_outp_normalMap, material.GetTexture(TextureType.Normal).GetUriOrBitmap());
            }
            // The normal and bump maps are reported independently, so both outputs can be set at
            // once; the normal-over-bump precedence in the output descriptions is not applied
            // here.
            if (material.HasTexture(TextureType.Bump))
            {
                DA.SetData(_idx_outp_bumpMap, material.GetTexture(TextureType.Bump).GetUriOrBitmap());
            }

            // Transparency is turned into opacity. For example, a transparency of 0.25 gives an
            // opacity of 0.75, and a transparency of 0 gives 1.0. No clamping is done, so a value
            // outside 0..1 carries through inverted.
            double opacity = 1.0 - material.Transparency;
            DA.SetData(_idx_outp_color, material.Color);
            DA.SetData(_idx_outp_metalness, material.Metalness);
            DA.SetData(_idx_outp_roughness, material.Roughness);
            DA.SetData(_idx_outp_opacity, opacity);
            DA.SetData(_idx_outp_flatShading, material.FlatShading);
        }
        protected override Bitmap Icon
        {
            get
            {
                return Resources.ExElviDexMaterial_24;
            } 
        }
        /// <summary>
        /// Grasshopper identifies saved instances of this component by this GUID, so it has to stay
        /// constant.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("72E59D60-BFC7-4D3C-838B-A9B6171B432E"); }
        }
    }
}
