/*
 * Builds materials from Grasshopper data. One path fills a glTF 2.0 material from named goo
 * inputs: each input is applied only when present with the expected goo type. Out-of-range values
 * and an unknown alpha mode go to errors, and unusable textures go to warnings; the material is
 * returned in every case. The other entry points cast goo, colours, display materials or existing
 * materials through MaterialGoo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Material;
using ElviDex.Public.Misc;
using Grasshopper.Kernel.Types;
using Rhino.Display;

namespace ElviDex.Public.Grasshopper.Material
{
    /// <summary>
    /// Makes materials from Grasshopper data: the material components' named inputs (through <see cref="GhMaterial"/>),
    /// the glTF 2.0 material component's inputs, and material, colour or JSON goo (as <see cref="MaterialGoo"/> casts them).
    /// </summary>
    public class GhMaterialFactory : IGhMaterialFactory
    {
        public GhMaterialFactory(ICultureInfoProvider cultureInfoProvider)
        {
            CultureInfoProvider = cultureInfoProvider;
        }

        private ICultureInfoProvider CultureInfoProvider { get; set; }

        public IMaterial CreateDefault()
        {
            return new GhMaterial(CultureInfoProvider);
        }

        public IMaterial CreateFromGrasshopperParameterKvps(Dictionary<string, IGH_Goo> dict)
        {
            return new GhMaterial(dict, CultureInfoProvider);
        }

        /// <summary>
        /// A missing input, a null input or an input of another goo type is skipped silently,
        /// because TryGet returns false for all three.
        /// </summary>
        public IMaterial CreateGltfV2MaterialFromGrasshopperParameterKvps(Dictionary<string, IGH_Goo> dict, out List<string> warnings, out List<string> errors)
        {
            warnings = new List<string>();
            errors = new List<string>();
            var material = new ElviDex.Public.Material.Material(MaterialVersion.GLTF2);

            if (TryGet(dict, "Name", out GH_String name))
                material.Name = name.Value;
            if (TryGet(dict, "BaseColorFactor", out GH_Colour baseColor))
                material.Color = baseColor.Value;
            if (TryGet(dict, "EmissiveFactor", out GH_Colour emissive))
                material.Emissive = emissive.Value;
            if (TryGet(dict, "DoubleSided", out GH_Boolean doubleSided))
                material.DoubleSided = doubleSided.Value;

            // A setter returning false marks an out-of-range value. For example, MetallicFactor
            // 1.5 adds an error, and the material is still returned.
            if (TryGet(dict, "MetallicFactor", out GH_Number metallic) && !material.SetMetalness(metallic.Value))
                errors.Add($"MetallicFactor must be between 0 and 1, but is {metallic.Value}.");
            if (TryGet(dict, "RoughnessFactor", out GH_Number roughness) && !material.SetRoughness(roughness.Value))
                errors.Add($"RoughnessFactor must be between 0 and 1, but is {roughness.Value}.");
            if (TryGet(dict, "AlphaCutoff", out GH_Number alphaCutoff) && !material.SetAlphaCutoff(alphaCutoff.Value))
                errors.Add($"AlphaCutoff must be between 0 and 1, but is {alphaCutoff.Value}.");

            if (TryGet(dict, "AlphaMode", out GH_String alphaMode))
            {
                // Trimming and ignoreCase let " blend " parse as the blend mode.
                if (Enum.TryParse(alphaMode.Value?.Trim(), true, out MaterialAlphaMode mode))
                    material.AlphaMode = mode;
                else
                    errors.Add($"AlphaMode must be one of OPAQUE, BLEND or MASK, but is \"{alphaMode.Value}\".");
            }

            // Texture problems are reported as warnings rather than errors.
            SetTexture(material, dict, "BaseColorTexture", TextureType.BaseColor, warnings);
            SetTexture(material, dict, "MetallicRoughnessTexture", TextureType.MetallicRoughness, warnings);
            SetTexture(material, dict, "NormalTexture", TextureType.Normal, warnings);
            SetTexture(material, dict, "EmissiveTexture", TextureType.Emissive, warnings);

            return material;
        }

        /// <summary>
        /// A MaterialGoo is unwrapped directly. Any other goo is cast through a fresh MaterialGoo,
        /// and a null goo or a failed cast gives null.
        /// </summary>
        public IMaterial TryCreateFromGrasshopperGoo(IGH_Goo goo)
        {
            if (goo is MaterialGoo materialGoo)
                return materialGoo.Value;
            var cast = new MaterialGoo();
            return goo != null && cast.CastFrom(goo) ? cast.Value : null;
        }

        /// <summary>
        /// Colours and display materials are wrapped in goo so they go through the same MaterialGoo
        /// casting. Unknown types give null.
        /// </summary>
        public IMaterial TryCreateFromObject(object obj)
        {
            switch (obj)
            {
                case IMaterial material:
                    return material;
                case IGH_Goo goo:
                    return TryCreateFromGrasshopperGoo(goo);
                case Color color:
                    return TryCreateFromGrasshopperGoo(new GH_Colour(color));
                case DisplayMaterial displayMaterial:
                    return TryCreateFromGrasshopperGoo(new GH_Material(displayMaterial));
                default:
                    return null;
            }
        }

        private static bool TryGet<T>(Dictionary<string, IGH_Goo> dict, string key, out T value) where T : class, IGH_Goo
        {
            value = dict.TryGetValue(key, out var goo) ? goo as T : null;
            return value != null;
        }

        /// <summary>
        /// A texture from a URL (text) or a bitmap; a text that is no absolute URL is reported.
        /// </summary>
        private static void SetTexture(ElviDex.Public.Material.Material material, Dictionary<string, IGH_Goo> dict, string key, TextureType type, List<string> warnings)
        {
            // Text goes the URL path. Blank text is ignored without a warning, and non-absolute
            // text adds one.
            if (!dict.TryGetValue(key, out var goo) || goo == null)
                return;
            if (goo is GH_String url)
            {
                if (!string.IsNullOrWhiteSpace(url.Value) && !material.SetTexture(type, url.Value.Trim(), true))
                    warnings.Add($"{key} \"{url.Value}\" is not an absolute URL and was ignored.");
                return;
            }
            // A valid bitmap goo supplies its image. Otherwise any goo castable to a Bitmap is
            // used, and anything else adds a warning.
            if (goo is GrasshopperBitmapGoo bitmapGoo && bitmapGoo.IsValid)
                material.SetTexture(type, bitmapGoo.Image);
            else if (goo.CastTo(out Bitmap bitmap) && bitmap != null)
                material.SetTexture(type, bitmap);
            else
                warnings.Add($"{key} is neither a URL nor a bitmap and was ignored.");
        }
    }
}
