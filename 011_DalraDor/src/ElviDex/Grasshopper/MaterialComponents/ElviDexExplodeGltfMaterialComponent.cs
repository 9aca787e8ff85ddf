/*
 * Splits one glTF 2.0 material from the input into separate outputs: name, base color, metallic
 * and roughness factors, emissive color, alpha mode and cutoff, double-sidedness, and up to four
 * textures. The registration methods store the index of each parameter in the fields below, and
 * SolveInstance later uses those indices to read and write, so registration must run first.
 * SolveInstance reads one material and stops with an error when nothing usable arrives. It warns
 * when the material's version is not GLTF2, sets each texture output only if that texture exists,
 * and then writes every scalar property.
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
    public class ElviDexExplodeGltfMaterialComponent : GH_Component
    {
        /// <summary>
        /// Index returned by AddParameter in RegisterInputParams; each output index below is filled
        /// the same way and is meaningful only after registration has run.
        /// </summary>
        int _idx_inp_material;
        int _idx_outp_name;
        int _idx_outp_baseColorFactor;
        int _idx_outp_baseColorTexture;
        int _idx_outp_metallicFactor;
        int _idx_outp_roughnessFactor;
        int _idx_outp_metallicRoughnessTexture;
        int _idx_outp_normalTexture;
        int _idx_outp_emissiveFactor;
        int _idx_outp_emissiveTexture;
        int _idx_outp_alphaMode;
        int _idx_outp_alphaCutoff;
        int _idx_outp_doubleSided;

        /// <summary>
        /// The category and subcategory strings are the same strings the other material components
        /// here pass, so all of them appear in the same ElviDex subcategory.
        /// </summary>
        public ElviDexExplodeGltfMaterialComponent()
            : base("Explode glTF 2.0 Material", "ExglTFMaterial", "Extract the properties of a glTF 2.0 Material.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BDisplay")
        {
        }

        /// <summary>
        /// Returning false keeps Grasshopper from drawing a viewport preview; the component only
        /// emits data.
        /// </summary>
        public override bool IsPreviewCapable
        {
            get { return false; }
        }
        /// <summary>
        /// Primary exposure puts this component in the first section of its subcategory, ahead of
        /// the tertiary legacy explode component.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.primary;
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Item access makes SolveInstance run once per material in the incoming data tree.
            _idx_inp_material = pManager.AddParameter(new MaterialParam(), "Material", "M", "A glTF 2.0 material.", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Each output is flagged Optional straight after it is added, addressed through the
            // index that the Add call has just returned.
            _idx_outp_name = pManager.AddTextParameter("Name", "N", "Optional name of the material", GH_ParamAccess.item);
            pManager[_idx_outp_name].Optional = true;
            _idx_outp_baseColorFactor = pManager.AddColourParameter("BaseColorFactor", "CF", "Base color of the material.", GH_ParamAccess.item);
            pManager[_idx_outp_baseColorFactor].Optional = true;
            _idx_outp_baseColorTexture = pManager.AddGenericParameter("BaseColorTexture", "CT", "Base color texture image. ", GH_ParamAccess.item);
            pManager[_idx_outp_baseColorTexture].Optional = true;
            _idx_outp_metallicFactor = pManager.AddNumberParameter("MetallicFactor", "MF", "Defines how much the material appears like metal.", GH_ParamAccess.item);
            pManager[_idx_outp_metallicFactor].Optional = true;
            _idx_outp_roughnessFactor = pManager.AddNumberParameter("RoughnessFactor", "RF", "Defines how rough the material appears.", GH_ParamAccess.item);
            pManager[_idx_outp_roughnessFactor].Optional = true;
            _idx_outp_metallicRoughnessTexture = pManager.AddGenericParameter("MetallicRoughnessTexture", "MRT", "The metallic roughness texture image. " +
                "The blue channel of this image defines metalness, the green channel defines roughness.", GH_ParamAccess.item);
            pManager[_idx_outp_metallicRoughnessTexture].Optional = true;
            _idx_outp_normalTexture = pManager.AddGenericParameter("NormalTexture", "NT", "The normal texture image.", GH_ParamAccess.item);
            pManager[_idx_outp_normalTexture].Optional = true;
            _idx_outp_emissiveFactor = pManager.AddColourParameter("EmissiveFactor", "EF", "Defines how emissive the material appears.", GH_ParamAccess.item);
            pManager[_idx_outp_emissiveFactor].Optional = true;
            _idx_outp_emissiveTexture = pManager.AddGenericParameter("EmissiveTexture", "ET", "The emissive texture image.", GH_ParamAccess.item);
            pManager[_idx_outp_emissiveTexture].Optional = true;
            _idx_outp_alphaMode = pManager.AddTextParameter("AlphaMode", "AM", "The alpha mode of the material", GH_ParamAccess.item);
            pManager[_idx_outp_alphaMode].Optional = true;
            _idx_outp_alphaCutoff = pManager.AddNumberParameter("AlphaCutoff", "AC", "The alpha cutoff value of the material.", GH_ParamAccess.item);
            pManager[_idx_outp_alphaCutoff].Optional = true;
            _idx_outp_doubleSided = pManager.AddBooleanParameter("DoubleSided", "DS", "Specifies whether the material is double sided.", GH_ParamAccess.item);
            pManager[_idx_outp_doubleSided].Optional = true;
        }
        /// <summary>
        /// Validates the input in two stages before any output is set, so a bad input produces only
        /// an error and no partial outputs.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            MaterialGoo goo = null;
            // GetData returns false when no data arrives or the data cannot be converted to
            // MaterialGoo; a null goo is treated the same way so that goo.Value is never read from
            // null.
            if (!DA.GetData(_idx_inp_material, ref goo) || goo == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a glTF 2.0 material");
                return;
            }

            // A goo can hold a null value, so the wrapped IMaterial gets its own null check with
            // the same error text.
            IMaterial material = goo.Value;
            if (material == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a glTF 2.0 material");
                return;
            }

            // Materials of other versions are still exploded, but this component has no outputs
            // for their separate metalness, roughness, opacity or bump maps, or for transparency
            // and flat shading, hence the warning.
            if (material.Version != MaterialVersion.GLTF2)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some properties might be lost. Consider using the Explode ElviDex Material component instead");
            }

            // GetTexture is called only after HasTexture confirms the texture exists, so an absent
            // texture leaves its output empty instead of being dereferenced.
            if(material.HasTexture(TextureType.BaseColor))
            {
                DA.SetData(_idx_outp_baseColorTexture, material.GetTexture(TextureType.BaseColor).GetUriOrBitmap());
            }
            if (material.HasTexture(TextureType.MetallicRoughness))
            {
                DA.SetData(_idx_outp_metallicRoughnessTexture, material.GetTexture(TextureType.MetallicRoughness).GetUriOrBitmap());
            }
            if (material.HasTexture(TextureType.Normal))
            {
                DA.SetData(_idx_outp_normalTexture, material.GetTexture(TextureType.Normal).GetUriOrBitmap());
            }
            if (material.HasTexture(TextureType.Emissive))
            {
                DA.SetData(_idx_outp_emissiveTexture, material.GetTexture(TextureType.Emissive).GetUriOrBitmap());
            }

            // The scalar outputs are written on every successful solve, whatever the material
            // version, using whatever values the material holds.
            DA.SetData(_idx_outp_name, material.Name);
            DA.SetData(_idx_outp_baseColorFactor, material.Color);
            DA.SetData(_idx_outp_metallicFactor, material.Metalness);
            DA.SetData(_idx_outp_roughnessFactor, material.Roughness);
            DA.SetData(_idx_outp_emissiveFactor, material.Emissive);
            DA.SetData(_idx_outp_alphaMode, material.AlphaMode);
            DA.SetData(_idx_outp_alphaCutoff, material.AlphaCutoff);
            DA.SetData(_idx_outp_doubleSided, material.DoubleSided);
        }
        protected override Bitmap Icon
        {
            get
            {
                return Resources.ExglTF2Material_24;
            } 
        }
        /// <summary>
        /// Grasshopper matches saved component instances to this class through this fixed GUID;
        /// changing it would stop existing documents from finding the component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("555AB9FC-7F46-494D-9AC0-C4EEAEEF5FAD"); }
        }
    }
}
